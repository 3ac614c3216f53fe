/*
 * Keeps the camera tables as inherited from v30x, supplies v31x property and data-file objects,
 * and extends log collection. CreateLogInformation runs the ancestor chain first, including the
 * v30x override, and then appends two fixed-path HTTP entries.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v31x : RecCtrlND400v30x
    {
        public RecCtrlND400v31x()
            : base()
        {
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V31x();
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V31x();
        }

        protected override void CreateLogInformation()
        {
            // Runs the v30x override, and through it every earlier one, before the entries below
            // are added.
            base.CreateLogInformation();

            // Added before the recordedtime entry below, so the list ends with as_getinfo and then
            // recordedtime. Failures of this entry are reported under ErrClsDownloadStreamID.
            this.m_LogInfoList.Add(
                new LogInfoHttp(
                    LogInfoHttp.CGITypes.Fixed,
                    "/cgi-bin/as_getinfo.cgi?FILE=2",
                    StdProtocolCommon.ResponseTypes.Text,
                    "as_getinfo.html",
                    DeviceCtrl.eErrClasses.ErrClsDownloadStreamID));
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
