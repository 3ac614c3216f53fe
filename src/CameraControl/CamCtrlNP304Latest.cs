#region Using


using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// 最新CGI用NP304操作制御
    /// </summary>
    public class CamCtrlNP304Latest : CamCtrlNF302Latest
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNP304Latest() : base()
        {
        }

        #endregion

    }
}
