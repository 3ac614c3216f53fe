/*
 * Control class for the VP-104KW wireless board variant, which inherits EVR handling from
 * CamCtrlVP104 and changes only the model number and its own setup-file fields. Its constructor
 * stores the same default file name and folder in separately declared fields that back same-named
 * properties.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// カメラ制御クラス[VP104KW{200万画素}用](無線基板専用)
    /// </summary>
    public class CamCtrlVP104W : CamCtrlVP104
    {

        #region << メンバ定義 >>

        /// <summary>セットアップファイル保存先ディレクトリ</summary>
        protected string m_SetupFolerName;
        /// <summary>新規セットアップファイル名</summary>
        protected string m_NewSetupFileName;

        #endregion


        #region << プロパティ定義 >>

        /// <summary>
        /// 機種番号
        /// </summary>
        public override int ModelNo
        {
            // Model number 112 replaces the parent's 113.
            get { return 112; }
        }

        /// <summary>
        /// カレントセットアップファイル名
        /// </summary>
        public string CurSetupFileName
        {
            // These properties hide the parent's same-named properties instead of overriding them,
            // so a caller holding a CamCtrlVP104 reference reads the parent's fields; both
            // constructors set the same defaults.
            get { return m_CurSetupFileName; }
        }

        /// <summary>
        /// セットアップファイル保存先ディレクトリ
        /// </summary>
        public string SetupFolerName
        {
            get { return m_SetupFolerName; }
        }

        /// <summary>
        /// 新規セットアップファイル名
        /// </summary>
        public string NewSetupFileName
        {
            get { return m_NewSetupFileName; }
        }

        #endregion


        #region << 関数実装 >>

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlVP104W()
        {
            try
            {
                // 初期化
                m_NewSetupFileName = "iprosetup.dat";
                m_SetupFolerName = @"C:\";
            }
            catch
            {
                // On failure the base resources are released and the exception is rethrown.
                base.Dispose(true);      //クラスリソースを開放
                throw;
            }
        }

        #endregion
    }
}
