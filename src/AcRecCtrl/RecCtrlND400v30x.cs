/*
 * Adds thirteen camera-model translations over the v25x tables, supplies v30x property and
 * data-file objects, and extends the list of log items to collect. CreateLogInformation lets the
 * ancestors fill m_LogInfoList first and then appends one HTTP entry, so the new item sits after
 * every inherited one. A failed Add disposes the base, as in the other constructors.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v30x : RecCtrlND400v25x
    {
        public RecCtrlND400v30x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // カメラモデル増えてるので対応
                this.m_tblCamModel.Add(0x5C, 0x49); // WV-S1100F
                this.m_tblCamModel.Add(0x5D, 0x4A); // WV-SW142FN
                this.m_tblCamModel.Add(0x5F, 0x4B); // WV-QC185
                this.m_tblCamModel.Add(0x60, 0x4C); // WV-QC134
                // Targets follow the order of the lines, not of the keys: 0x62 gets 0x4D, while
                // the smaller 0x61 gets the later 0x4F.
                this.m_tblCamModel.Add(0x62, 0x4D); // WV-SFR531
                this.m_tblCamModel.Add(0x64, 0x4E); // WV-SFR331
                this.m_tblCamModel.Add(0x61, 0x4F); // WV-SFR531L
                this.m_tblCamModel.Add(0x63, 0x50); // WV-SFR331L
                this.m_tblCamModel.Add(0x69, 0x51); // WV-SFV631
                this.m_tblCamModel.Add(0x6A, 0x52); // WV-SFV481
                this.m_tblCamModel.Add(0x6B, 0x53); // WV-SFV611
                this.m_tblCamModel.Add(0x6C, 0x54); // WV-SFV781
                this.m_tblCamModel.Add(0x6D, 0x55); // WV-SFV311

                fInitFinish = true;
            }
            finally
            {
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V30x();
        }
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V30x();
        }
        protected override void CreateLogInformation()
        {
            // Called first so the inherited entries keep their place at the front of
            // m_LogInfoList.
            base.CreateLogInformation();

            // Pairs a fixed CGI path and a text response type with the name recordedtime.html and
            // the error class ErrClsDownloadRecordedTime.
            this.m_LogInfoList.Add(
            new LogInfoHttp(
                LogInfoHttp.CGITypes.Fixed,
                "/cgi-bin/recordedtime.cgi",
                StdProtocolCommon.ResponseTypes.Text,
                "recordedtime.html",
                DeviceCtrl.eErrClasses.ErrClsDownloadRecordedTime));
        }
    }
}
