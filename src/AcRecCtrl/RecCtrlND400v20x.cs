/*
 * Extends the v12x controller with extra entries in the inherited m_tblCamModel, m_tblCamCompress,
 * m_tblLiveRate, m_tblManSchRate, m_tblPostRate and m_tblEmeRate tables, then supplies v20x
 * property and data-file objects. The base constructors run first, so these entries add to what
 * the ancestors registered.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v20x : RecCtrlND400v12x
    {
        public RecCtrlND400v20x()
            : base()
        {
            // Set only after every Add succeeds, so the finally block can tell a failed
            // construction from a normal one.
            bool fInitFinish = false;

            try
            {
                this.m_tblCamModel.Add(0x0A, 0x13);
                this.m_tblCamModel.Add(0x0B, 0x14);
                // Compression codes do not move by a fixed step: 2 becomes 3 and 3 becomes 4, but
                // 4 becomes 6 and 5 becomes 7.
                this.m_tblCamCompress.Add(2, 3);
                this.m_tblCamCompress.Add(3, 4);
                this.m_tblCamCompress.Add(4, 6);
                this.m_tblCamCompress.Add(5, 7);
                // Different codes may share a value, as 0x0040 and 0x0042 both map to 30000.
                this.m_tblLiveRate.Add(0x0040, 30000);
                this.m_tblLiveRate.Add(0x0041, 40000);
                this.m_tblLiveRate.Add(0x0042, 30000);
                this.m_tblManSchRate.Add(0x001C, 30000);
                this.m_tblManSchRate.Add(0x001D, 40000);
                this.m_tblPostRate.Add(0x0040, 30000);
                this.m_tblPostRate.Add(0x0041, 40000);
                this.m_tblPostRate.Add(0x0042, 30000);
                this.m_tblPostRate.Add(0x0043, 40000);
                this.m_tblEmeRate.Add(0x0014, 30000);
                this.m_tblEmeRate.Add(0x0015, 40000);

                fInitFinish = true;
            }
            finally
            {
                // The caller never receives a half-built instance, so base resources are released
                // here before the exception propagates.
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V20x();
        }
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V20x();
        }
    }
}
