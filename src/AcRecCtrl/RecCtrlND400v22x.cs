/*
 * Registers three more camera-model translations on top of the v21x tables and supplies v22x
 * property and data-file objects. If an Add fails, the base is disposed before the exception
 * leaves the constructor.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v22x : RecCtrlND400v21x
    {
        public RecCtrlND400v22x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // カメラモデルと 0x76(WV-X8571N) がかぶっているため変更を行う
                this.m_tblCamModel.Add(0x35, 0x3C); // WV-SW152
                this.m_tblCamModel.Add(0x36, 0x3D); // WV-SC185
                // Key 0x37 is skipped, so the targets 0x3C to 0x3E go to the keys 0x35, 0x36 and
                // 0x38.
                this.m_tblCamModel.Add(0x38, 0x3E); // WV-S2550 V2

                fInitFinish = true;
            }
            finally
            {
                // Disposes only when an Add threw, because the caller gets no reference to clean
                // up.
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V22x();
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V22x();
        }
    }
}
