/*
 * Wraps the first parameter-upload step for several device models and changes how one further
 * model downloads, uploads and waits on its setup file. Six classes override Setdata1ParamToUpload
 * the same way. Each runs the inherited step, then Setdata1ParamToUploadHlc on the same ref
 * arrays, and returns the first failing code after logging it. The last class downloads a .pcs
 * file by HTTP GET and stores a UTF-8 copy of fetched setup data under a ViewingData subfolder. It
 * uploads a .pcs file by multipart POST and then blocks through fixed sleeps before calling the
 * inherited firmware wait. Most outcomes travel as return codes built by DeviceCtrl.MakeDllRetCode
 * rather than as exceptions.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Lorvolin.Bus.AdminConsole.AcFormsCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.CameraControl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcApplication;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSF539v15 : CamCtrlSF539v13
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// retCode is overwritten by each step, and bRetSuccess is fixed at true. Each
			// comparison against DeviceCtrl.IsSuccess below therefore reads as "did this step
			// fail".
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			// The timing flag and start time are captured before any work, so the logged duration
			// covers both upload steps and the error handling.
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				// The inherited step runs first. The three arrays are passed by ref, so the second
				// step receives whatever arrays this call leaves behind.
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					// Throwing here skips the Hlc step. The catch below logs the exception and
					// puts the same code back into retCode, so the caller sees the base failure
					// unchanged.
					throw new AdminConsoleException(retCode);
				}
				
				// This step runs only after the base step succeeded, and its code replaces the
				// base code. A success return therefore means both steps succeeded.
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				// Failures from either step arrive here with their original code in ErrorCode.
				WriteAppLog(exp);
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				// Any other exception from either step is logged and reported as a fixed F5-state
				// code with no specific cause. The caller gets a return code instead of an
				// exception.
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			// Timing output appears only when the configuration flag was on at entry.
			// Debug.WriteLine is also dropped from builds without the DEBUG symbol.
			if (isTimerStart)
			{
				// OK or NG is judged from the final retCode, so an exception mapped in the catch
				// blocks is reported as NG.
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				// Example: a call that starts at 10:00:00.0 and ends at 10:00:02.5 logs 2.5
				// seconds.
				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}


	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSP508v15 : CamCtrlSP508v13
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// This override follows the same sequence as the first class: base step, then Hlc
			// step, then the first failure's code returned, with optional timing output.
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
				
				// The Hlc step is reached only when the base step succeeded. Its code is what the
				// method returns unless an exception replaces it.
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				WriteAppLog(exp);
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				// Unexpected exceptions map to the same fixed F5-state code used by every override
				// in this file.
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			if (isTimerStart)
			{
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}

	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSW558v15 : CamCtrlSW558v13
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// This override follows the same base-then-Hlc sequence as the classes above,
			// differing only in its parent class.
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
				
				// The ref arrays reach this call as the base step left them.
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				WriteAppLog(exp);
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			// Elapsed time is printed only with the configuration flag on at entry, and in builds
			// where Debug output is compiled in.
			if (isTimerStart)
			{
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}
	
	
	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSF548v15 : CamCtrlSF548v13
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// This override follows the same base-then-Hlc sequence as the classes above. A base
			// failure prevents the Hlc step from running.
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
				
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				WriteAppLog(exp);
				// ErrorCode carries the code of whichever step failed.
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			if (isTimerStart)
			{
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}

	
	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSF538v15 : CamCtrlSF538v13
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// This override follows the same base-then-Hlc sequence as the classes above.
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
				
				// Success of both steps leaves this call's code as the return value.
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				WriteAppLog(exp);
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			if (isTimerStart)
			{
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}

	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSW598v15 : CamCtrlSW598
	{
		/// <summary>
		/// CGI送信１：付加情報設定1パラメータ設定
		/// </summary>
		/// <param name="strSetData">送信するパラメータ文字列</param>
		/// <param name="iCGIhttpMethod">CGI送信時のHTTPメソッドの配列</param>
		/// <param name="strCGIName">CGI名の配列</param>
		/// <param name="strCGIParm">CGI送信時パラメータの配列</param>
		/// <returns>DLL戻り値</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			// Unlike the other five, this class derives from CamCtrlSW598 rather than a v13 class,
			// so the base step is whatever that parent implements. The wrapping logic is
			// identical.
			int retCode = 0;
			bool bRetSuccess = true;
			string strRetcode;
			bool isTimerStart = AdminConsoleConfig.Ins.configDataApplication.TimeMeasurement;
			DateTime DtStatTime = DateTime.Now;
			try
			{
				retCode = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
				
				retCode = Setdata1ParamToUploadHlc(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
				if (bRetSuccess != DeviceCtrl.IsSuccess(retCode))
				{
					throw new AdminConsoleException(retCode);
				}
			}
			catch (AdminConsoleException exp)
			{
				WriteAppLog(exp);
				retCode = exp.ErrorCode;
			}
			catch (System.Exception exp)
			{
				WriteAppLog(exp);
				// Any exception other than AdminConsoleException becomes the fixed F5-state code
				// after logging.
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F5_STATEOFD, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFD);
			}

			if (isTimerStart)
			{
				if (bRetSuccess == DeviceCtrl.IsSuccess(retCode))
				{
					strRetcode = "OK";
				}
				else
				{
					strRetcode = "NG";
				}

				TimeSpan DiffTime = DateTime.Now - DtStatTime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", DiffTime.TotalSeconds, strRetcode));
			}
			return retCode;
		}
	}

	
	/// <summary>
	/// 処理機器マイクロ版の処理機器個別制御クラス：処理機器個別設定パラメータのアップロードまたはダウンロードを行います。
	/// </summary>
	public class CamCtrlSW175v42 : CamCtrlSW175
	{
		/// <summary>型番</summary>
		public override int ModelNo { get { return 106; } }
		
		/// <summary>
		/// 設定ファイルダウンロード
		/// </summary>
		/// <param name="ipAddr">ダウンロード対象のIPアドレス</param>
		/// <param name="strWinSavePath">保存先ディレクトリ</param>
		/// <returns>DLL戻り値</returns>
		/// <exception cref="AdminConsoleException">DLL内で発生したエラーをこの例外が通知します</exception>
		/// <exception cref="System.Exception">予期しない継承例外をこの例外が通知します。</exception>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
		{
			// Three stages run in order, and the first failing code is returned. DownloadFile_S2
			// writes the raw file, GetSetdata fills a buffer, and the buffer is decoded and stored
			// under ViewingData. This overload saves under CurSetupFileName.
			int retCode;
			string strViewingDataDirName;
			string strDataResult;
			byte[] dataBufferResult;
			
			// Port and credentials come from instance fields rather than parameters, so they must
			// already be set on this object before calling.
			int httpPort = m_nHttpPortNo;
			string strUser = m_strAdminUserName;
			string strPass = m_strAdminPassword;
			
			dataBufferResult = null;
			// DownloadFile_S2 appends .pcs to the name. If CurSetupFileName were "cam01", the file
			// would land at strWinSavePath\cam01.pcs.
			retCode = DownloadFile_S2(ipAddr, httpPort, strUser, strPass, strWinSavePath, CurSetupFileName, 0);
			if (!DeviceCtrl.IsSuccess(retCode))
			{
				return retCode;
			}
			
			// ダウンロードした設定データを取得する
			retCode = GetSetdata(ipAddr, ref dataBufferResult);		
			if (!DeviceCtrl.IsSuccess(retCode))
			{
				return retCode;
			}

			// The ViewingData subfolder is created on demand. Directory and decoding calls from
			// here on are not inside a try, so their exceptions reach the caller rather than
			// becoming return codes.
			strViewingDataDirName = Path.Combine(strWinSavePath, "ViewingData");
			if (false == Directory.Exists(strViewingDataDirName))
			{
				Directory.CreateDirectory(strViewingDataDirName);
			}
			
			// The buffer filled by GetSetdata is decoded as UTF-8 text. DiffControl then receives
			// it together with the device address text and the same base file name as the
			// downloaded file.
			strDataResult = Encoding.UTF8.GetString(dataBufferResult);
			DiffControl diffCtrl = new DiffControl();
			diffCtrl.SaveCGIFile(ipAddr.ToString(), strDataResult, strViewingDataDirName, CurSetupFileName);

			// At this point retCode holds the GetSetdata success code.
			return retCode;
		}
		
		/// <summary>
		/// 設定ファイルダウンロード
		/// </summary>
		/// <param name="ipAddr">ダウンロード対象のIPアドレス</param>
		/// <param name="strWinSavePath">保存先ディレクトリ</param>
		/// <param name="strWinSaveFileName">設定ファイルの保存ファイル名</param>
		/// <returns>DLL戻り値</returns>
		/// <exception cref="AdminConsoleException">DLL内で発生したエラーをこの例外が通知します</exception>
		/// <exception cref="System.Exception">予期しない継承例外をこの例外が通知します。</exception>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
		{
			// This overload runs the same three stages as the one above. It uses the caller's save
			// name for both the .pcs file and the ViewingData copy.
			int retCode;
			string strViewingDataDirName;
			string strDataResult;
			byte[] dataBufferResult;
			
			int httpPort = m_nHttpPortNo;
			string strUser = m_strAdminUserName;
			string strPass = m_strAdminPassword;
			
			dataBufferResult = null;
			retCode = DownloadFile_S2(ipAddr, httpPort, strUser, strPass, strWinSavePath, strWinSaveFileName, 0);
			if (!DeviceCtrl.IsSuccess(retCode))
			{
				return retCode;
			}
			
			// ダウンロードした設定データを取得する
			retCode = GetSetdata(ipAddr, ref dataBufferResult);		
			if (!DeviceCtrl.IsSuccess(retCode))
			{
				return retCode;
			}

			// ViewingData sits inside strWinSavePath, so both overloads put their decoded copies
			// in the same folder for a given save path.
			strViewingDataDirName = Path.Combine(strWinSavePath, "ViewingData");
			if (false == Directory.Exists(strViewingDataDirName))
			{
				Directory.CreateDirectory(strViewingDataDirName);
			}
			
			strDataResult = Encoding.UTF8.GetString(dataBufferResult);
			DiffControl diffCtrl = new DiffControl();
			diffCtrl.SaveCGIFile(ipAddr.ToString(), strDataResult, strViewingDataDirName, strWinSaveFileName);

			return retCode;
		}
		
		/// <summary>
		///  機器の再起動が完了するまで待ちます。
		/// </summary>
		/// <param name="iPAddress">対象のIPアドレス</param>
		/// <param name="httpPortNo">HTTPポート番号</param>
		/// <param name="userName">管理者名称</param>
		/// <param name="password">管理者パスワード</param>
		/// <returns>DLL戻り値</returns>
		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// A fixed 60-second block of the calling thread runs before the inherited wait starts,
			// so this method never returns in under a minute.
			Thread.Sleep(60000);
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}
		
		/// <summary>
		/// 機器の再起動待ち
		/// </summary>
		/// <returns>DLL戻り値</returns>
		protected override int WaitForReboot()
		{
			// 処理機器毎に異なる
			Thread.Sleep(60000);
			// No device check is made here: after the 60-second sleep, the method returns the
			// success code unconditionally.
			return (DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_A1_STATEOK, DeviceCtrl.ERR_DETAIL_CAUSEOK));
		}
		
		/// <summary>
		///  設定アップデート(実体)
		/// </summary>
		/// <param name="iPAddr">IPアドレス</param>
		/// <param name="nHttpPortNo">HTTPポート番号</param>
		/// <param name="strUserName">管理者名称</param>
		/// <param name="strPassword">管理者パスワード</param>
		/// <param name="strExtentionFile">転送ファイル名</param>
		/// <returns>DLL戻り値</returns>
		protected override int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile)
		{
			// Uploads a setup file by multipart POST and then waits for the device to come back.
			// Only .pcs files are accepted. Other failures are returned as codes, but the
			// extension rejection is thrown before the try block and reaches the caller as an
			// AdminConsoleException.
			int retCode;
			string strFileExtension;
			List<HttpContent> httpContentList;
			string strUriChecked;
			AdminConsoleException WkAdminConsoleEx;
			Exception WkEx;
			
			strFileExtension = System.IO.Path.GetExtension(strExtentionFile);
            // The comparison ignores case, so "conf.PCS" passes and "conf.bin" is rejected.
            if (0 != string.Compare(strFileExtension, ".pcs", true, System.Globalization.CultureInfo.CurrentCulture))
			{
				// The rejection pairs the F6 state with ERR_CAUSE_CAMSET_JPEG. It is thrown rather
				// than returned because this line sits outside the try below.
				retCode=DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F6_STATEOFS, DeviceCtrl.ERR_CAUSE_CAMSET_JPEG);
				throw new AdminConsoleException(retCode);
			}
			
			httpContentList = null;
			WkAdminConsoleEx = null;
			WkEx = null;
			
			// The address text is used only in debug and log messages.
			strUriChecked = ConvertIp.ToString(iPAddr.GetAddressBytes());
			
			try
			{
				DateTime dt = DateTime.Now;
				DateTime dt1 = dt;
				ProtocolHttp ProtHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
				int nHttpReturnCode = StdProtocolCommon.ERR_OK;
				string webResult = string.Empty;
				
				// CalculateVersionUpSendTimeout takes the file path. The receive timeout is set to
				// the same value as the send timeout.
				int iSendTimeout = CalculateVersionUpSendTimeout(strExtentionFile);
				ProtHttp.TimeoutSend = iSendTimeout;
				ProtHttp.TimeoutRecv = ProtHttp.TimeoutSend;
				
				httpContentList = new List<HttpContent>();
				Debug.WriteLine(string.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}", strUriChecked, iSendTimeout));
				// The form has four parts, all sent without encryption: the file under
				// setdata_pics, then the datascorp, kind and Randomnum fields.
				httpContentList.Add(new HttpContent(ProtocolHttp.ContentType.ContentFile, "setdata_pics", strExtentionFile, ProtocolHttp.EncryptType.EncryptNone));
				httpContentList.Add(new HttpContent(ProtocolHttp.ContentType.ContentInstr, "datascorp", 0, ProtocolHttp.EncryptType.EncryptNone));
				httpContentList.Add(new HttpContent(ProtocolHttp.ContentType.ContentInstr, "kind", "setupdata", ProtocolHttp.EncryptType.EncryptNone));
                httpContentList.Add(new HttpContent(ProtocolHttp.ContentType.ContentInstr, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.EncryptNone));
                
				// On failure, the HTTP status and response text are logged and the status becomes
				// the detail of an F7-state error. For example, a 401 reply yields
				// MakeDllRetCode(ERR_EN_F7_STATEOFS, 401).
				retCode = ProtHttp.HttpPost("/cgi-bin/data_upload", httpContentList.AsReadOnly(), ref nHttpReturnCode, ref webResult);
				if (!ProtHttp.IsSuccess(retCode))
				{
					AdminConsoleConfig.Ins.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", ProtHttp.UriText, "upload", nHttpReturnCode, webResult, ProtHttp.LastOsError));
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F7_STATEOFS, nHttpReturnCode));
				}
				
				TimeSpan DiffTime1 = DateTime.Now - dt;
				DateTime dt1WK = DateTime.Now;
				Debug.WriteLine(string.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...", dt1WK.ToString(), strUriChecked, DiffTime1.ToString()));
				
				// 再起動待ち
				dt = DateTime.Now;
				dt1 = dt;
				// A fixed 105-second sleep precedes the wait call, and the override above adds 60
				// more. A successful upload therefore blocks this thread for at least 165 seconds
				// beyond the send time.
				Thread.Sleep(105000);
				
				// A failing wait code is returned directly from inside the try, so it skips the
				// log writes in the catch blocks.
				retCode = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword);
				if (!DeviceCtrl.IsSuccess(retCode))
				{
					return retCode;
				}
				
				TimeSpan DiffTime = DateTime.Now - dt;
				DateTime dtWK = DateTime.Now;
				Debug.WriteLine(string.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}", dtWK.ToString(), strUriChecked, DiffTime.ToString()));
				
		        // Success is reported only after both the POST and the wait have succeeded.
		        retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_A1_STATEOK, DeviceCtrl.ERR_DETAIL_CAUSEOK);
			}
			catch (AdminConsoleException WkEx1)
			{
				// This catch keeps the code the exception carried, including the F7 code built
				// from the HTTP status. It writes the exception text to debug output and the
				// application log.
				WkAdminConsoleEx = WkEx1;
				retCode = WkAdminConsoleEx.ErrorCode;
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strUriChecked, WkAdminConsoleEx.ToString()));
				AdminConsoleConfig.Ins.AppLog.Write(WkAdminConsoleEx.ToString());
			}
			catch (Exception WkEx2)
			{
				WkEx = WkEx2;
				// Any other exception raised inside the try maps to a fixed F6-state code with no
				// specific cause.
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F6_STATEOFS, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFS);
				Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strUriChecked, WkEx.ToString()));
				AdminConsoleConfig.Ins.AppLog.Write(WkEx.ToString());
			}
			
			return retCode;
		}

		/// <summary>
		/// ファイルをダウンロード
		/// </summary>
		/// <param name="ipAddr">IPアドレス</param>
		/// <param name="nHttpPortNo">HTTPポート番号</param>
		/// <param name="strUserName">管理者名称</param>
		/// <param name="strPassword">管理者パスワード</param>
		/// <param name="strWinSavePath">保存先ディレクトリ</param>
		/// <param name="strWinSaveFileName">設定ファイルの保存ファイル名</param>
		/// <param name="nType">処理機器毎の固有数値</param>
		/// <returns>DLL戻り値</returns>
		/// <exception cref="AdminConsoleException">DLL内で発生したエラーをこの例外が通知します</exception>
		/// <exception cref="System.Exception">予期しない継承例外をこの例外が通知します。</exception>
		private int DownloadFile_S2(IPAddress ipAddr, int nHttpPortNo, string strUserName, string strPassword, string strWinSavePath, string strWinSaveFileName, int nType)
		{
			// Fetches the setup data with an HTTP GET and writes the body to
			// strWinSavePath\strWinSaveFileName.pcs. Validation, HTTP and file-save failures are
			// thrown inside the try and turned into return codes by the catches.
			int retCode;
			string strSavePath;
			ProtocolHttp ProtHttp;
			WebResult ProtResult;
			AdminConsoleException WkAdminConsoleEx;
			Exception WkEx;
			FileCtrl fileCtrl = null;

			strSavePath = null;
			WkAdminConsoleEx = null;
			WkEx = null;

			ProtHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
			ProtResult = null;
			strSavePath = string.Empty;
			try
			{
				// All three input checks produce the same F7-state code, so the code alone cannot
				// tell an empty path, a missing directory and a null address apart.
				if (true == string.IsNullOrEmpty(strWinSavePath))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F7_STATEOFL, DeviceCtrl.ERR_DETAIL_CAUSEOFL));
				}
				
				if (!Directory.Exists(strWinSavePath))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F7_STATEOFL, DeviceCtrl.ERR_DETAIL_CAUSEOFL));
				}
				if (ipAddr == null)
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F7_STATEOFL, DeviceCtrl.ERR_DETAIL_CAUSEOFL));
				}
				
				// The address is stored in the shared m_IPAddress field as a side effect. Later
				// reads of that field on this object see the most recently downloaded device.
				m_IPAddress = ipAddr;
				
				fileCtrl = new FileCtrl();
			
				// These settings give 60-second send and receive timeouts and 3 retries spaced 3
				// seconds apart.
				ProtHttp.TimeoutSend = 60000;
				ProtHttp.TimeoutRecv = ProtHttp.TimeoutSend;
				ProtHttp.RetryCnt = 3;
				ProtHttp.RetryInterval = 3000;
				
				int nHttpReturnCode = StdProtocolCommon.ERR_OK;
				string webResult = string.Empty;

						ProtResult = ProtHttp.HttpGet("/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.BodyBinaryStrict);
			
						// Example: strWinSavePath "D:\backup" and strWinSaveFileName "cam01" give
						// "D:\backup\cam01.pcs". The extension is always appended, so a name
						// already ending in .pcs becomes name.pcs.pcs.
						strSavePath = string.Format("{0}.pcs", strWinSaveFileName);
						strSavePath = Path.Combine(strWinSavePath, strSavePath);
				
				// A non-success HTTP status becomes the detail of an F6-state error.
				if (!ProtHttp.IsSuccess(ProtResult.StatusCode))
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F6_STATEOFS, ProtResult.StatusCode));
				}
				// When the body is null, no file is written and the method still falls through to
				// the success code.
				if (null != ProtResult.ResponseByteArray)
				{
					retCode = fileCtrl.Save(ProtResult.ResponseByteArray, strSavePath);
					if (!FileCtrl.IsSuccess(retCode))
					{
						// A save failure becomes an F6-state code carrying the detail value that
						// FileCtrl.GetDllErrDetail extracts from the save result.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F6_STATEOFS, FileCtrl.GetDllErrDetail(retCode)));
					}
				}

				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_A1_STATEOK, DeviceCtrl.ERR_DETAIL_CAUSEOK);
			}
			catch (AdminConsoleException WkEx1)
			{
				WkAdminConsoleEx = WkEx1;
				AdminConsoleConfig.Ins.AppLog.Write(WkAdminConsoleEx.ToString());
				retCode = WkAdminConsoleEx.ErrorCode;
			}
			catch (Exception WkEx2)
			{
				WkEx = WkEx2;
				AdminConsoleConfig.Ins.AppLog.Write(WkEx.ToString());
				// Any other exception has its full text logged and becomes a fixed F6-state code
				// with no specific cause.
				retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_EN_F6_STATEOFS, DeviceCtrl.ERR_DETAIL_NOT_CAUSEOFS);
			}
			return retCode;
		}

	}
}
