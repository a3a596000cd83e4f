namespace TORDALIN
{
    using System.Drawing;

    public static class CommonHelper
    {
        #region 属性...

        /// <summary>
        /// [0] 离线, [1] 空位, [2] 正常, [3] 报警
        /// </summary>
        public static Color[] Colors = { Color.Gray, Color.WhiteSmoke, Color.LimeGreen, Color.Gold };

        #endregion
    }
}
