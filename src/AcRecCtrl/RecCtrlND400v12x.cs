/*
 * Supplies v12x property and data-file objects through the two factory overrides and otherwise
 * keeps what RecCtrlND400v10 does.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v12x : RecCtrlND400v10
    {
        public RecCtrlND400v12x()
            : base()
        {
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V12x();
        }
        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V12x();
        }

        /// <summary>
        /// Delegates unchanged to the inherited conversion, so every conversion rule for v12x comes
        /// from the base classes.
        /// </summary>
        protected override int ConvertRecProperties(PropRecorder propRec, RecProperties recProp)
        {
            return base.ConvertRecProperties(propRec, recProp);
        }
    }
}
