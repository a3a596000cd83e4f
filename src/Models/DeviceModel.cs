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

    /// <summary>
    /// Entries in Data may be null.
    /// </summary>
    [Serializable]
    public class APIData
    {
        #region 代理...

        public string SN { get; set; }
        public List<decimal?> Data { get; set; }

        #endregion
    }
}
