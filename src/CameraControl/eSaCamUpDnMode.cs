using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcApplicationCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    #region オブジェクト宣言

    #region その他の型

    #region eSaCamUpDnMode
    /// <summary>
    ///　セパレート動作/ペア動作
    /// </summary>
    public enum eSaCamUpDnMode
    {
        /// <summary>ペア動作</summary>
        UPDN_PAIR_MODE = 0,
        /// <summary>セパレート動作</summary>
        UPDN_SEPA_MODE = 1,
    }
    #endregion

    #endregion

    #endregion
}
