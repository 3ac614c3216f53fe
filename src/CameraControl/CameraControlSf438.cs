/*
 * Defines a camera model as a subclass of the SW458 controller class, reusing all of its transfer
 * and parsing logic while reporting its own model number. It adds its own setup-folder and
 * upload-name fields, which its same-named properties return in place of the inherited ones.
 */
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SF438カメラ制御データクラスの定義
    /// </summary>
    public class CameraControlSf438 : CameraControlSw458
	{

		/// <summary>
        /// 設定ファイル格納フォルダ
        /// </summary>
        protected string m_SetupFolerName;

		/// <summary>
        /// 書込みファイル名
        /// </summary>
		protected string m_NewSetupFileName;
        
		/// <summary>
        /// モデル番号を取得
        /// </summary>
		public override int ModelNo
        {
            // Replaces the base class value 116.
            get { return 118; }
        }

        #region パブリック プロパティ1

        /// <summary>
        /// 現在の設定ファイル名
        /// </summary>
        public string CurSetupFileName
        {
            get { return this.m_CurSetupFileName; }
        }

        /// <summary>
        /// 設定ファイル格納フォルダ
        /// </summary>
        public string SetupFolerName
        {
            get { return this.m_SetupFolerName; }
        }

        /// <summary>
        /// 書込みファイル名
        /// </summary>
        public string NewSetupFileName
        {
            get { return this.m_NewSetupFileName; }
        }

        #endregion
		/// <summary>
		/// CameraControlSf438設定ファイルコンストラクタ
		/// </summary>
		public CameraControlSf438()
		{
            bool bCompleted = false;

			try
			{
              // The base constructor has already stored the same two strings in its own fields;
              // these separate copies are what this class's properties return.
              this.m_NewSetupFileName = "iprosetup.dat";                      //サーバーへアップロード時のファイル名
              this.m_SetupFolerName = "C:\\";                  //設定ファイル格納フォルダ
              bCompleted = true;
            }
			finally
			{
				if (!bCompleted)
				{ this.Dispose(true); }		// 不完全なコンストラクタはリソースを解放する
			}
        }
    }
}
