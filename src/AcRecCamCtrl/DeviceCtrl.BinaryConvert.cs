using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    public partial class DeviceCtrl
    {
        /// <summary>
        /// DLL return code of a BinaryConvert outcome: (5000, 5000) on success, else (5007, the
        /// outcome's value).
        /// </summary>
        public static int BinaryConvertResultChange(BinaryConvert.ResultMessages resultMessage)
        {
            if (BinaryConvert.ResultMessages.Success == resultMessage)
            {
                return MakeDllRetCode(ERR_NO, ERR_NO);
            }
            return MakeDllRetCode(5007, (int)resultMessage);
        }
    }
}
