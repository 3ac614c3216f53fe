#region Using


using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// 最新CGI用NT314操作制御
    /// </summary>
    public class CamCtrlNT314Latest : CamCtrlNT314
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNT314Latest() : base()
        {
        }
        #endregion

    }
}
