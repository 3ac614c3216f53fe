/*
 * Adds six camera-model translations over the v22x tables and supplies v24x property and data-file
 * objects. The constructor uses the same dispose-on-failure guard as its ancestors.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v24x : RecCtrlND400v22x
    {
        public RecCtrlND400v24x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // 増えているモデル分を対応
                this.m_tblCamModel.Add(0x37, 0x3F); // WV-SC384
                // From here the keys rise while the targets fall: 0x39 maps to 0x44 and 0x3D to
                // 0x40. Together with 0x37 → 0x3F above, these six entries cover 0x3F to 0x44.
                this.m_tblCamModel.Add(0x39, 0x44); // WV-S25500 V2
                this.m_tblCamModel.Add(0x3A, 0x43); // DF85 V2
                this.m_tblCamModel.Add(0x3B, 0x42); // DF45 V2
                this.m_tblCamModel.Add(0x3C, 0x41); // DG85 V2
                this.m_tblCamModel.Add(0x3D, 0x40); // DG45 V2

                fInitFinish = true;
            }
            finally
            {
                // Any failed Add leaves fInitFinish false, and the base is then disposed.
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V24x();
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V24x();
        }
    }
}
