/*
 * Appends four camera-model translations to the v24x tables and supplies v25x property and
 * data-file objects. If an Add fails, the base is disposed.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v25x : RecCtrlND400v24x
    {
        public RecCtrlND400v25x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // カメラモデル増えてるので対応
                this.m_tblCamModel.Add(0x58, 0x45); // WV-SFR631
                // Keys 0x58 to 0x5B map in order onto 0x45 to 0x48, one step per line.
                this.m_tblCamModel.Add(0x59, 0x46);
                this.m_tblCamModel.Add(0x5A, 0x47); // WV-SFR631L
                this.m_tblCamModel.Add(0x5B, 0x48);

                fInitFinish = true;
            }
            finally
            {
                // Runs only when an Add threw, releasing the base before the exception propagates.
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V25x();
        }
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V25x();
        }
    }
}
