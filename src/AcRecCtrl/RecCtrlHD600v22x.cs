/*
 * Configures the v22x HD600 recorder control on top of RecCtrlHD600v10x. The constructor replaces
 * the setup file names and CreateDataFileControl supplies the v22x data file handler.
 * CreateLogInformation adds two HTTP downloads after the entries the base class has already queued
 * in m_LogInfoList. The base constructor runs before this one, so the names set here are the ones
 * the instance keeps.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    using Lorvolin.Bus.AdminConsole.AcFileIO;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    /// <summary>
    /// The v22x control for a Hi. Tech. Server rec.
    /// </summary>
    public class RecCtrlHD600v22x : RecCtrlHD600v10x
    {
        #region 初期化

        /// <summary>
        /// Defaulitじk.
        /// </summary>
        public RecCtrlHD600v22x()
        {
            // Stays false if an assignment below throws; the finally block then disposes the
            // half-built object before the exception leaves the constructor.
            bool isInitialized = false;  // Whether constructor is completed.

            try {
                // set value.
                this.m_CurSetupFileName = "hd600set.bin";
                this.m_NewSetupFileName = "hd600save.bin";

                isInitialized = true;
            } finally {
                if (false == isInitialized) {
                    this.Dispose(true);
                }
            }
        }
        #endregion

        #region ˆ[ —pƒƒ\ƒbƒ h
        /// <summary>
        /// DataFileCtrlを作成する.
        /// </summary>
        /// <returns>生成したDataFileCtrl</returns>
        protected override DataFileCtrl CreateDataFileControl()
        {
            // The base class gets its data file handler through this override, so this model uses
            // the v22x handler instead of the v10x one.
            return new DataFileCtrlHd600v22x();
        }
        #endregion

        #region ƒƒOî•ñ
        /// <summary>
        /// Create log information.
        /// </summary>
        protected override void CreateLogInformation()
        {
            // Called first so the base entries keep their place at the front of m_LogInfoList and
            // the two HTTP entries below go after them.
            base.CreateLogInformation();

            //** Header info. *****************************************************************
            DeviceLogInfo logInfo;  // log information.

            // LogInfoHttp
            logInfo = new LogInfoHttp(
                LogInfoHttp.CGITypes.Fixed,                           // type
                "/cgi-bin/as_getinfo.cgi?FILE=2",                     // CgiName
                StdProtocolCommon.ResponseTypes.ApplicationOctet,     // responseType
                "as_getinfo.html",                                    // fileName
                DeviceCtrl.eErrClasses.ErrClsDownloadStreamID);       // errClass
            // The stream information page is saved as as_getinfo.html and tagged with the stream
            // ID download error class.
            m_LogInfoList.Add(logInfo);

            //recordedtime.html
            logInfo = new LogInfoHttp(
                LogInfoHttp.CGITypes.Fixed,                   // type
                "/cgi-bin/recordedtime.cgi",                  // CgiName
                StdProtocolCommon.ResponseTypes.ApplicationOctet,     // responseType
                "recordedtime.html",                          // fileName
                DeviceCtrl.eErrClasses.ErrClsDownloadRecordedTime);  // errClass
            this.m_LogInfoList.Add(logInfo);
        }
        #endregion
    }
}
