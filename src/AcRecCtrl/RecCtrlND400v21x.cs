/*
 * Adds thirteen camera-model translations on top of the v20x tables and supplies v21x property and
 * data-file objects. The entries are added after the base constructors run. If an Add fails, the
 * finally block disposes the base.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v21x : RecCtrlND400v20x
    {
        public RecCtrlND400v21x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // カメラモデルと 0x59(AceEyeII_outdoor_pivot) がかぶっているため変更を行う
                this.m_tblCamModel.Add(0x2D, 0x2F);
                // Codes 0x2D to 0x34 each move up by two. From 0x2F on, a key is also another
                // entry's target: 0x2F is the target of 0x2D and the key that maps to 0x31.
                this.m_tblCamModel.Add(0x2E, 0x30);
                this.m_tblCamModel.Add(0x2F, 0x31);
                this.m_tblCamModel.Add(0x30, 0x32);
                this.m_tblCamModel.Add(0x31, 0x33);
                this.m_tblCamModel.Add(0x32, 0x34);
                this.m_tblCamModel.Add(0x33, 0x35);
                this.m_tblCamModel.Add(0x34, 0x36);
                // Five codes map onto 0x37..0x3B, one distinct value for each source code.
                this.m_tblCamModel.Add(0x1B, 0x37);
                this.m_tblCamModel.Add(0x1C, 0x38);
                this.m_tblCamModel.Add(0x1D, 0x39);
                this.m_tblCamModel.Add(0x1E, 0x3A);
                this.m_tblCamModel.Add(0x1F, 0x3B);

                // Reached only when all thirteen Add calls completed.
                fInitFinish = true;
            }
            finally
            {
                // Runs the dispose only on the failure path, before the exception leaves the
                // constructor.
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V21x();
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V21x();
        }
    }
}
