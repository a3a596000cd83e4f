/*
 * Serializable data holders: a refresh interval setting, a device record of values keyed by SN,
 * and a timestamped SN record whose Online flag comes from the age of its last update.
 */
namespace TORDALIN.Models
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    [Serializable]
    public class ConfigData
    {
        #region 代理...

        /// <summary>
        /// 刷新间隔
        /// </summary>
        public int RefreshTimerInterval { get; set; }

        #endregion
    }

    [Serializable]
    public class APIData
    {
        #region 代理...

        public string SN { get; set; }
        public List<decimal?> Data { get; set; }

        #endregion
    }

    [Serializable]
    public class SNData
    {
        #region 代理...

        public string SN { get; set; }
        public List<decimal?> Data { get; set; }
        /// <summary>
        /// Online compares this with the local clock on every read, so a record updated 29 seconds
        /// ago is online and one updated 30 seconds ago is not.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 30 秒内有更新即在线
        /// </summary>
        public bool Online { get { return (DateTime.Now - UpdateTime).TotalSeconds < 30; } }

        #endregion
    }
}
