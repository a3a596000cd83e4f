/*
 * Drives a UCPanel in a shown form through the shared DataContainer, as a device feed would. Each
 * test replaces DataContainer.DC and sends updates and finishes from a worker thread while pumping
 * the UI loop. It then reads tiles uc0 to uc11, the legend labels and the total label by control
 * name. The assertions fix the tile layout, which tile a device lands on, the counts, and a silent
 * device turning Colors[0].
 */
namespace TORDALIN.Tests
{
    using TORDALIN.Models;
    using TORDALIN.UC;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;

    public class UCPanelTests
    {
        #region 方法...
        /// <summary>
        /// A shown form holding a new panel on a fresh container.
        /// </summary>
        private static Form ShowPanel()
        {
            // Replaced before the panel is created, so no devices carry over from earlier tests.
            DataContainer.DC = new DataContainer();
            var form = new Form { ClientSize = new System.Drawing.Size(900, 650) };
            // Mono's fonts scale the panel at construction; the host gives it its designed width.
            form.Controls.Add(new UCPanel { Width = 900 });
            form.Show();
            // Processes pending messages, such as load and layout, before the test reads controls.
            Application.DoEvents();
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static string Text(Form form, string name)
        {
            return Find<Control>(form, name).Text;
        }

        /// <summary>
        /// Sends from another thread, pumping the UI thread so that the panel's Invoke can run.
        /// </summary>
        private static void Send(Action send)
        {
            var thread = new Thread(() => send());
            // Joining in 10 ms slices lets the loop pump messages between waits; a plain Join
            // would leave a blocking Invoke with no free UI thread.
            thread.Start();
            while (!thread.Join(10)) Application.DoEvents();
        }

        private static void Update(string sn, params decimal?[] values)
        {
            Send(() => DataContainer.DC.SNUpdate(new APIData { SN = sn, Data = values.ToList() }));
        }
        #endregion

        [Fact]
        public void LoadLaysOutTwelveTilesAndTheLegend()
        {
            using (var form = ShowPanel())
            {
                // Counts the names uc0 to uc11 that are found exactly once, so a missing or
                // duplicated tile lowers the count below 12.
                Assert.Equal(12, Enumerable.Range(0, 12).Count(i => form.Controls.Find("uc" + i, true).Length == 1));
                Assert.Equal(0, Find<UCBlock>(form, "uc3").Left);
                // With uc3 at left 0 and top 200, the fourth tile starts a second row.
                Assert.Equal(200, Find<UCBlock>(form, "uc3").Top);
                Assert.Equal(CommonHelper.Colors[2], Find<Label>(form, "mcLabel2").BackColor);
                Assert.Equal(CommonHelper.Colors[0], Find<Label>(form, "mcLabel4").BackColor);
                Assert.Equal("0", Text(form, "ColorLabel2"));
                Assert.Equal("0", Text(form, "ColorLabel4"));
            }
        }

        [Fact]
        public void UpdateShowsTheDeviceOnItsTileAndCountsIt()
        {
            using (var form = ShowPanel())
            {
                // Two updates to A1 leave one list entry with the second call's values, so the
                // tile reads A1\n2\n--.
                Update("A1", 1.5m, null);
                Update("A1", 2m, null);

                var tile = Find<UCBlock>(form, "uc0");
                Assert.Equal("A1\n2\n--", tile.Controls[0].Text);
                Assert.Equal(CommonHelper.Colors[2], tile.BackColor);
                Assert.Null(Find<UCBlock>(form, "uc1").Data);
                Assert.Single(DataContainer.DC.SNList);
                Assert.Equal("1", Text(form, "ColorLabel2"));
                Assert.Equal("0", Text(form, "ColorLabel4"));
                Assert.Equal("Total: 1", Text(form, "mTotalCountLabel"));

                // A closed panel no longer listens to the shared container.
                form.Dispose();
                // Data is left null, so rendering this device on a tile would throw in
                // UCBlock.RefreshData; the call returning shows that nothing handled it.
                DataContainer.DC.SNUpdate(new APIData { SN = "B2" });
            }
        }

        [Fact]
        public void FinishEmptiesTheTile()
        {
            using (var form = ShowPanel())
            {
                Update("A1", 1m);
                Update("B2", 2m);
                Send(() => DataContainer.DC.SNFinish("A1"));

                // Finishing A1 clears uc0's Data and text, and the total follows the one remaining
                // device.
                Assert.Null(Find<UCBlock>(form, "uc0").Data);
                Assert.Equal("", Find<UCBlock>(form, "uc0").Controls[0].Text);
                Assert.Equal("B2", DataContainer.DC.SNList.Single().SN);
                Assert.Equal("Total: 1", Text(form, "mTotalCountLabel"));
            }
        }

        [Fact]
        public void ReloadPutsTheListOnTheTilesByPosition()
        {
            using (var form = ShowPanel())
            {
                Update("A1", 1m);
                Update("B2", 2m);
                // Editing the list directly raises no event; after RefreshData(true) the tiles
                // follow the list by position, with B2 in uc0 and uc1 empty.
                DataContainer.DC.SNList.RemoveAt(0);
                Find<UCPanel>(form, "UCPanel").RefreshData(true);

                Assert.Equal("B2", Find<UCBlock>(form, "uc0").Data.SN);
                Assert.Null(Find<UCBlock>(form, "uc1").Data);
                Assert.Equal("Total: 1", Text(form, "mTotalCountLabel"));
            }
        }

        [Fact]
        public void ClearEmptiesEveryTile()
        {
            using (var form = ShowPanel())
            {
                Update("A1", 1m);
                Update("B2", 2m);
                Find<UCPanel>(form, "UCPanel").ClearData();

                Assert.All(Enumerable.Range(0, 12), i => Assert.Null(Find<UCBlock>(form, "uc" + i).Data));
            }
        }

        [Fact]
        public void ThirteenthDeviceFindsNoTile()
        {
            using (var form = ShowPanel())
            {
                // S12 arrives when all 12 tiles are taken, so it stays in the list but appears on
                // no tile.
                for (int i = 0; i < 13; i++) Update("S" + i, i);

                Assert.DoesNotContain(Enumerable.Range(0, 12), i => Find<UCBlock>(form, "uc" + i).Data.SN == "S12");
                Assert.Equal(13, DataContainer.DC.SNList.Count);

                // After a reload the first 12 devices fill the tiles in order, while the total
                // counts all 13.
                Find<UCPanel>(form, "UCPanel").RefreshData(true);
                Assert.Equal("S11", Find<UCBlock>(form, "uc11").Data.SN);
                Assert.Equal("Total: 13", Text(form, "mTotalCountLabel"));
            }
        }

        [Fact]
        public void SilentDeviceTurnsOfflineOnTheTimer()
        {
            using (var form = ShowPanel())
            {
                Update("A1", 1m);
                // Backdating by 31 seconds raises no event, so only the panel's timer can repaint
                // the tile; the loop pumps messages for up to 11 seconds.
                DataContainer.DC.SNList[0].UpdateTime = DateTime.Now.AddSeconds(-31);

                var tile = Find<UCBlock>(form, "uc0");
                var until = DateTime.Now.AddSeconds(11);
                while (tile.BackColor != CommonHelper.Colors[0] && DateTime.Now < until) Application.DoEvents();
                Assert.Equal(CommonHelper.Colors[0], tile.BackColor);

                Update("B2", 2m);
                // ColorLabel4, beside the Colors[0] swatch mcLabel4, now counts A1.
                Assert.Equal("1", Text(form, "ColorLabel4"));
            }
        }
    }
}
