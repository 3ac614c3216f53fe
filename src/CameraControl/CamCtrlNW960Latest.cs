#region Using


using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// 最新CGI用NW960操作制御
    /// </summary>
    public class CamCtrlNW960Latest : CamCtrlNS950Latest
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNW960Latest() : base()
        {
        }

        #endregion

    }
}
