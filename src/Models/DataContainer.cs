/*
 * Holds the devices in one shared static instance and announces each change. SNUpdate finds a
 * device by SN or appends a new one at the end, replaces its values, stamps the time and raises
 * OnSNUpdateMessage. SNFinish removes a known device and raises OnSNFinishMessage. Handlers run
 * synchronously on whichever thread made the call.
 */
namespace TORDALIN.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DataContainer
    {
        #region 属性...
        public static DataContainer DC = new DataContainer();

        /// <summary>
        /// 当前设备, 按到达顺序
        /// </summary>
        public List<SNData> SNList = new List<SNData>();
        #endregion

        #region 事件...
        public event Action<DataContainer, SNData> OnSNUpdateMessage;
        public event Action<DataContainer, SNData> OnSNFinishMessage;
        #endregion

        #region 方法...
        public void SNUpdate(APIData data)
        {
            var sn = SNList.FirstOrDefault(o => o.SN == data.SN);
            if (sn == null)
            {
                sn = new SNData { SN = data.SN };
                SNList.Add(sn);
            }
            sn.Data = data.Data;
            sn.UpdateTime = DateTime.Now;

            OnSNUpdateMessage?.Invoke(this, sn);
        }

        public void SNFinish(string sn)
        {
            var snData = SNList.FirstOrDefault(o => o.SN == sn);
            // An unknown SN is ignored and raises no event.
            if (snData == null) return;

            SNList.Remove(snData);
            OnSNFinishMessage?.Invoke(this, snData);
        }
        #endregion
    }
}
