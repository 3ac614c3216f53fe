using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// NP304ユークラスです。
    /// </summary>
    public class CamCtrlNP304 : CamCtrlNF302
    {
        #region イニシャライズ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CamCtrlNP304()
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// モデル番号プロパティです。
        /// </summary>
        public override int ModelNo { get { return 9; } }

        #endregion
    }
}
