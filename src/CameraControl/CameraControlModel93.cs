using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/*
	 * [クラスの概要]
	 * Incarners IIモデルカメラ SC-386型用のカメラ制御ロジックです。
	 */
	public class CameraControlModel93 : CameraControlBase396
	{
		#region フィールドアクセスプロパティの定義

		// [カメラセットアップデータ操作系] ----

		// カメラ内部データ取得・設定コマンド
		protected string m_SetupFolerName;							// カメラセットアップデータファイル転送先フォルダパス
		protected string m_NewSetupFileName;						// カメラに設定されるセットアップデータマップファイル名

		

		// [カメラ機種別情報アクセス系] ----
		/*
		 * [メソッドの概要]
		 *  カメラ機種番号の取得を行う
		 * [引数]
		 *  None
		 * [戻り値]
		 *  int				機種番号
		 * [備考]
		 *  データ取得、データ設定AP共通
		 */
		public override int ModelNo
		{
			get
			{
				// Fixed model number; the sibling classes return 94 and 95.
				return 93;
			}
		}

		/*
		 * [メソッドの概要]
		 *  カメラに設定されているセットアップデータファイル名を取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラに設定されているセットアップデータファイル名
		 */
		public string CurSetupFileName
		{
			// The constructor never sets this field, so this returns null until something assigns
			// it.
			get{ return m_CurSetupFileName; }
		}
		/*
		 * [メソッドの概要]
		 *  カメラセットアップデータファイル転送先フォルダパスを取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラセットアップデータファイル転送先フォルダパス
		 */
		public string SetupFolerName
		{
			get{ return m_SetupFolerName; }
		}
		/*
		 * [メソッドの概要]
		 *  カメラに設定されるセットアップデータマップファイル名を取得する
		 * [引数]
		 *		None
		 * [戻り値]
		 *		string	:カメラに設定されるセットアップデータマップファイル名
		 */
		public string NewSetupFileName
		{
			get{ return m_NewSetupFileName; }
		}

		#endregion

		#region コンストラクタとデストラクタ

		/*
		 * [メソッドの概要]
		 *  CameraControlModel93クラスのデフォルトコンストラクタを実行する。
		 * [引数]
		 *  なし
		 * [戻り値]
		 *  正常に生成された場合は、CameraControlModel93クラスの新しいインスタンスへの参照を返す。
		 */
		public CameraControlModel93()
			: base()
		{
			// [例外安全性保障]
			bool success = false;
			// If an assignment throws, success stays false and finally calls Dispose(true),
			// releasing what the base constructor acquired before the exception propagates.
			try
			{
				// [パラメータ設定]
				m_NewSetupFileName = "iprosetup.dat";
				// The doubled backslash is a C# escape; the stored path is the drive root C:\.
				m_SetupFolerName = "C:\\";

				// 例外安全性保障フラグ
				success = true;
			}
			finally
			{
				// 例外安全性保障フラグfalse時の安全性保障を行う
				if (success == false)
				{
					// Disposeメソッドを呼んでクラスが確保したリソースを解放する。
					Dispose(true);
				}
			}
		}
		#endregion
	}
}
