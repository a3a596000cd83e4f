namespace TORDALIN.Example
{
    using TORDALIN.Models;
    using TORDALIN.UC;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Example host: a window with a UCPanel, fed from standard input.
    /// "SN v1 v2 ..." is an update (a value that is not a number is null), "finish SN" a finish.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var panel = new UCPanel();
            var form = new Form { Text = "UCPanel", ClientSize = panel.Size };
            form.Controls.Add(panel);

            // The panel listens once it is loaded, so input is read after the window is shown.
            form.Shown += (sender, e) => new Thread(ReadInput) { IsBackground = true }.Start();
            Application.Run(form);
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;

                if (parts[0] == "finish" && parts.Length > 1)
                {
                    DataContainer.DC.SNFinish(parts[1]);
                    continue;
                }

                var values = parts.Skip(1).Select(o =>
                {
                    decimal value;
                    return decimal.TryParse(o, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
                });
                DataContainer.DC.SNUpdate(new APIData { SN = parts[0], Data = values.ToList() });
            }
        }
    }
}
