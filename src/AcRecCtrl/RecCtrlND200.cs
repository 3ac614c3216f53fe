/*
 * Adapts the inherited recorder control to one device model by overriding its settings. The FTP
 * port must be opened before HTTP work, followed by a 2000 ms wait. It also supplies the keywords
 * used to find HDD capacity, disk size and operation mode, the config file path and the telnet
 * break keyword. It implements reboot as an HTTP GET to update.cgi followed by a fixed 75 s sleep,
 * and adds one FTP log folder to the inherited log list.
 */
using System.Net;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// ※AC DllとND200はIF違い起因によるソース分離（本来の後継品のIFによる共通化）ため
	/// 必要以上に継承が連続してあるので注意！
	/// </summary>
	public class RecCtrlND200 : RecCtrlND200300
    {
        /// <summary>
        /// Returning true asks the inherited logic to open the FTP port; the existing comment says
        /// this must happen before HTTP processing.
        /// </summary>
        protected override bool NeedOpenFtpPort
        {
            //Http処理前に開かないと行けない。
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return true; }
        }

        /// <summary>
        /// FtpPort No0を開いてから、何秒程、待つかを取得
        /// 0は待たない。
        /// </summary>
        /// <value>millionsecondの値</value>
        public override int WaitTimeExecuteAfterOpenFtpPort
        {
            get
            {
                // 2000 ms means a 2 second pause after opening FTP port 0.
                return 2000;
            }
        }

        /// <summary>
        /// HDD容量検索Keyword群 取得
        /// </summary>
        /// <value>Keyword群</value>
        protected override string[] KeywordsHddCapacity
        {
            get
            {
                //HDD1, HDD2の容量を取得
                return new string[]{ "HDD1 LV Size :", "HDD2 LV Size :"};
            }
        }

        /// <summary>
        /// Disk容量検索Keyword群 取得
        /// </summary>
        /// <value>Keyword群</value>
        protected override string[] KeywordsDiskSize
        {
            get
            {
                return new string[] { "Disk Size :" };
            }
        }

        /// <summary>
        /// disk全体のモード検索Keyword群 取得
        /// </summary>
        /// <value>Keyword群</value>
        /// <remarks>USEモードか？</remarks>
        protected override string[] KeywordsOperationMode
        {
            get
            {
                return new string[] { "Mode :" };
            }
        }

        protected override string ConfigPathFileName
        {
            get
            {
                return "/data/USER_DATA/configinf.txt";
            }
        }

        protected override string TelnetCommandCatalogConfigFileWaitResponseBreakKeyword
        {
            // The break keyword is the two characters dollar and space, including the trailing
            // space.
            get	{ return "$ "; }
        }

        public RecCtrlND200()
		{
        }

        #region from  RecCtrlNJ300::Reboot / ND200に実装が必要
        public override int Reboot(IPAddress iPAddr, int httpPortNo, string userName, string password)
        {
            ProtocolHttp http = new ProtocolHttp(iPAddr, httpPortNo, userName, password);

            // 送信のみタイムアウト60秒に変更
            http.TimeoutSend = 60 * 1000;
            // 受信のタイムアウトは送信と同じタイムアウト
            http.TimeoutRecv = http.TimeoutSend;

            // The response type is None, so only the status code in wr is examined below.
            WebResult wr = http.HttpGet("/cgi-bin/update.cgi?RESET=1", ProtocolHttp.ResponseTypes.None);

            if (!http.IsSuccess(wr.StatusCode))
            {
                // Integer division gives the status class, e.g. 503 / 100 = 5 becomes code 5020
                // with 503 as detail. Any other non-success status, such as a 3xx, falls through
                // and is reported as success.
                int webResult = wr.StatusCode / 100;
                // 400番台または500番台
                if( (4 == webResult) ||
                    (5 == webResult) )
                {
                    return DeviceCtrl.MakeDllRetCode(5020, wr.StatusCode);
                }
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        protected override int WaitForReboot()
        {
            // This is a fixed 75000 ms (75 s) sleep with no polling of the device, and it always
            // reports success.
            System.Threading.Thread.Sleep(75000);

            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }
        
        #endregion // RecCtrlNJ300::Reboot

        protected override void CreateLogInformation()
        {
            // The base entries are built first, then the recorder data folder is appended to
            // m_LogInfoList.
            base.CreateLogInformation();

            // 記録器情報
            m_LogInfoList.Add(new LogInfoFtp(LogInfoFtp.UnitTypes.Folder, "/user/ND200/USER_DATA/"));
        }
    }
}
