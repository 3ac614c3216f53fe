#region Using


using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

#endregion

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// 最新CGI用NS202A操作制御(モデルによらず共通)
    /// </summary>
    public class CamCtrlNS202ALatest : CamCtrlNS202Latest
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlNS202ALatest() : base()
        {
        }

        #endregion

    }
}
