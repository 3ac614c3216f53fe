/*
 * Reads sections out of an in-memory settings file image and sends camera-side actions over HTTP.
 * The three parse methods share one header layout: each section is found by a 32-bit big-endian
 * offset and a 32-bit big-endian size at fixed header bytes. Bytes 4–11 cover the system config,
 * 12–19 the setting text and 20–27 the camera register list. Each parser turns any failure into
 * the same file-get-failed return code. SDCardChangeCamera copies a saved .dat file under a
 * model-specific name, then asks the camera to back up its settings to SD card.
 * UserAuthenticationProc rebuilds the camera's user accounts in a fixed order of CGI batches and
 * can switch the shared admin credentials and HttpCtrl field to the new account, so later calls on
 * this object use the new login.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Collections.Generic;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;



namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	// カメラ制御クラス
	public partial class CamCtrl : SACamControl
	{

		// .32bin→取得格納していた値のパース
		//--------------------------------------------------------------------------
        /// <summary>
        /// .32bin→ネットワーク部設定取得格納していた値のパース
        /// </summary>
        /// <param name="originalData"></param>
        /// <param name="getsyscfgData"></param>
        /// <param name="intFileVer">.32binファイルのバージョン</param>
        /// <returns></returns>
		protected int GetSystemcfgFromPCSFile(ref byte[] originalData, ref byte[] getsyscfgData, int intFileVer)
		{
			// retCode starts as a plain success value; every path below overwrites it with a
			// MakeDllRetCode result before the finally block reads it.
			int retCode						= (int)ERR_RETURN_CAM.ERR_SUCCESSS;
			bool blnSucFlag					= true;
			String strResult				= null;
			int i;
			int iCommonDataTop, iCommonDataEnd, iGetSysCfgDataNum, iDataTop, iDataEnd;
			int cnt							= 0;	//格納先の位置
			iCommonDataEnd					= 0;
			iCommonDataTop					= 0;
			iDataEnd						= 0;
			iDataTop						= 0;
			iGetSysCfgDataNum				= 0;
			// start is taken before parsing, so the Debug line in finally reports the whole parse
			// time, failed runs included.
			DateTime start					= DateTime.Now;
			TimeSpan result;

			try
			{
				// Header bytes are read one at a time; TryParse on the byte's decimal text gives
				// back its 0–255 value.
				if (!(Int32.TryParse(originalData[4].ToString(), out iCommonDataTop)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[5].ToString(), out iCommonDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[6].ToString(), out iDataTop)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[7].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				// Packs bytes 4–7 big-endian into the section offset, e.g. 00 00 01 00 gives 256.
				// A first byte of 0x80 or more lands in the sign bit and gives a negative offset,
				// which later fails the array index and ends in the generic catch.
				iCommonDataTop				= (((((iCommonDataTop << 8) + iCommonDataEnd) << 8) + iDataTop) << 8) + iDataEnd;
				// Bytes 8–11 hold the section length; the three offset locals are reused as
				// scratch for its upper bytes.
				if (!(Int32.TryParse(originalData[8].ToString(), out iCommonDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[9].ToString(), out iDataTop)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[10].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[11].ToString(), out iGetSysCfgDataNum)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				// The length is packed the same way, e.g. 00 00 00 10 gives 16. A negative result
				// makes the array allocation throw OverflowException, which the generic catch
				// turns into the get-failed code.
				iGetSysCfgDataNum			= (((((iCommonDataEnd << 8) + iDataTop) << 8) + iDataEnd) << 8) + iGetSysCfgDataNum;

				// A zero offset or zero length means the file holds no such section; unlike the
				// other two parsers, this one treats that as an error.
				if ((iCommonDataTop != 0) && (iGetSysCfgDataNum != 0))
				{
					getsyscfgData			= new byte[iGetSysCfgDataNum];
					// Copies length bytes starting at offset; with offset 256 and length 16 that
					// is indexes 256–271. If the image is shorter, the IndexOutOfRangeException
					// ends in the generic catch, and getsyscfgData, being ref, already points to
					// the new, partly filled array.
					for(i = iCommonDataTop; i < (iGetSysCfgDataNum + iCommonDataTop); i++)
					{
						getsyscfgData[cnt]	= originalData[i];
						cnt++;
					}

					// 成功
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
						(int)ERR_RETURN_CAM.ERR_NO);
				}
				else
				{
					//ファイルにシステム設定がありません
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

			}

			catch (AdminConsoleException acErr)
			{
				// Both catches map every failure, including the format errors thrown above, to the
				// same file-get-failed code, so the detail code built before each throw is
				// replaced here.
				WriteAppLog(acErr);
				// 設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			catch (Exception ex)
			{
				WriteAppLog(ex);
				// 設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			finally
			{
				// blnSucFlag is true, so this reads "OK when retCode is a success code"; it only
				// feeds the Debug timing line, which is emitted in debug builds only.
				if (blnSucFlag == DeviceCtrl.IsSuccess(retCode))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}

				result = (DateTime.Now - start);
				//[所要時間][Function名] 処理名：{0}秒[処理結果：OK/NG]
				Debug.WriteLine(String.Format(
					 "【所要時間】ネットワーク部設定取得処理: {0}秒 結果:{1}"
					, result.TotalSeconds
					, strResult));
			}
			
			// The value returned is the same one the finally block judged as OK or NG.
			return retCode;
		}
		//--------------------------------------------------------------------------

		// .32bin→取得格納していた値のパース
		//--------------------------------------------------------------------------
        /// <summary>
        /// .32bin→機器設定準備情報取得格納していた値のパース
        /// </summary>
        /// <param name="originalData"></param>
        /// <param name="strSetData"></param>
        /// <param name="intFileVer">.32binファイルのバージョン</param>
        /// <returns></returns>
		protected int GetSetdataFromPCSFile(ref byte[] originalData, ref string strSetData, int intFileVer)
		{
			int retCode						= (int)ERR_RETURN_CAM.ERR_SUCCESSS;
			bool blnSucFlag					= true;
			String strResult				= null;
			String strData					= null;
			int iDataPosi, iDataNum, iDataTop, iDataEnd, iDataLow;
			iDataEnd						= 0;
			iDataTop						= 0;
			iDataPosi						= 0;
			iDataNum						= 0;
			iDataLow						= 0;
			// This section is decoded as UTF-8 text rather than copied as raw bytes.
			Encoding code					= Encoding.UTF8;
			DateTime start					= DateTime.Now;
			TimeSpan result;
			
			// Bytes 12–15 give the text's start offset and bytes 16–19 its length, both big-endian
			// like the system-config header.
			try
			{
				// 共通部データの取得
				if (!(Int32.TryParse(originalData[12].ToString(), out iDataTop)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[13].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[14].ToString(), out iDataPosi)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[15].ToString(), out iDataNum)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}
				
				// Offset packed big-endian, e.g. 00 00 02 00 gives 512.
				iDataTop					= (((((iDataTop << 8) + iDataEnd) << 8) + iDataPosi) << 8) + iDataNum;
				if (!(Int32.TryParse(originalData[16].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[17].ToString(), out iDataPosi)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[18].ToString(), out iDataNum)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[19].ToString(), out iDataLow)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				// The length counts bytes, not characters; 00 00 00 20 means 32 bytes, which
				// decode to fewer characters when multi-byte UTF-8 sequences occur.
				iDataEnd					= (((((iDataEnd << 8) + iDataPosi) << 8) + iDataNum) << 8) + iDataLow;

				// A zero offset or length means no setting text: success is returned and
				// strSetData is left as the caller passed it, unlike GetSystemcfgFromPCSFile,
				// which fails here.
				if ((iDataTop != 0) && (iDataEnd != 0))
				{
					// GetString throws ArgumentOutOfRangeException when offset plus length passes
					// the end of the array or when either value is negative from a high first
					// byte; both cases end in the generic catch.
					strData					= code.GetString(originalData, iDataTop, iDataEnd);
					if (string.IsNullOrEmpty(strData))
					{
						// 文字列のフォーマットが不正です
						retCode				= DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
							(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
						throw new AdminConsoleException(retCode);
					}
					// strSetData is assigned only after decoding succeeds, so a failed parse
					// leaves the caller's string unchanged.
					strSetData				= strData;

					// 成功
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
						(int)ERR_RETURN_CAM.ERR_NO);
				}
				else
				{

					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
						(int)ERR_RETURN_CAM.ERR_NO);
					// Returning from inside try still runs the finally block, so the timing line
					// is written on this path too.
					return retCode;
				}

			}

			catch (AdminConsoleException acErr)
			{
				WriteAppLog(acErr);
				// 設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			catch (Exception ex)
			{
				WriteAppLog(ex);
				// 設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			finally
			{
				if (blnSucFlag == DeviceCtrl.IsSuccess(retCode))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}

				result = (DateTime.Now - start);
				//[所要時間][Function名] 処理名：{0}秒[処理結果：OK/NG]
				Debug.WriteLine(String.Format(
					 "【所要時間】ネットワーク部設定取得処理: {0}秒 結果:{1}"
					, result.TotalSeconds
					, strResult));
			}
			
			return retCode;
		}
		//--------------------------------------------------------------------------

		// .32bin→取得格納していた値のパース
		//--------------------------------------------------------------------------
        /// <summary>
        /// .32bin→eepromサマリファイル取得格納していた値のパース
        /// </summary>
        /// <param name="originalData"></param>
        /// <param name="idataNum">配列数</param>
        /// <param name="strEEPROM">アドレス取得用</param>
        /// <param name="strByte">バイト数取得用</param>
        /// <param name="strCamEvr">書き込みデータ取得用</param>
        /// <param name="intFileVer">.32binファイルのバージョン</param>
        /// <returns></returns>
		protected int GetCamEvrFromPCSFile(ref byte[] originalData, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr, int intFileVer)
		{
			int retCode						= (int)ERR_RETURN_CAM.ERR_SUCCESSS;
			bool blnSucFlag					= true;
			String strResult				= null;
			String strTemp					= null;
			int i;
			int iDataPosi, iDataNum, iDataTop, iDataEnd;
			iDataEnd						= 0;
			iDataTop						= 0;
			iDataNum						= 0;
			iDataPosi						= 0;
			int iPosiNow;		// ファイルデータの位置情報取得用
			int iByteNow;		// 書き込みデータサイズ取得用
			iPosiNow						= 0;
			iByteNow						= 0;
			Encoding code					= Encoding.UTF8;
			DateTime start					= DateTime.Now;
			TimeSpan result;
			
			// Bytes 20–23 packed big-endian give the offset of the register list, and bytes 24–27
			// give its size.
			try
			{
				// 先頭アドレス取得
				if (!(Int32.TryParse(originalData[20].ToString(), out iDataTop)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[21].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[22].ToString(), out iDataPosi)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[23].ToString(), out iDataNum)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}
				
				iDataTop					= (((((iDataTop << 8) + iDataEnd) << 8) + iDataPosi) << 8) + iDataNum;

				// データサイズ取得
				if (!(Int32.TryParse(originalData[24].ToString(), out iDataEnd)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[25].ToString(), out iDataPosi)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[26].ToString(), out iDataNum)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}

				if (!(Int32.TryParse(originalData[27].ToString(), out iByteNow)))
				{
					// ファイルのフォーマットが不正です
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
						(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
					throw new AdminConsoleException(retCode);
				}
				
				// The list size is only tested for zero; the loop below walks the records by their
				// own counts, and iByteNow is then reused for the record count.
				iByteNow					= (((((iDataEnd << 8) + iDataPosi) << 8) + iDataNum) << 8) + iByteNow;

				// A zero offset or size means there is no list: success is returned with idataNum
				// and the three arrays untouched.
				if ((iDataTop != 0) && (iByteNow != 0))
				{
					// カメラ設定一覧のファイルで使用するデータは
					// ・EEPROMアドレスが４桁
					// ・データバイト数が２桁
					// ・書き込みデータ長は・データバイト数
					idataNum				= 0;	//データの数
					// (ver1では1byte、それ以外では2byte)
					if (intFileVer != 1)
					{
						// For any file version other than 1, the record count at the list offset
						// is two big-endian bytes, e.g. 01 02 gives 258; version 1 stores it as a
						// single byte.
						if (!(Int32.TryParse(originalData[iDataTop].ToString(), out iDataEnd)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}

						if (!(Int32.TryParse(originalData[iDataTop + 1].ToString(), out iDataPosi)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}

						idataNum = (iDataEnd << 8) + iDataPosi;
					}
					else
					{
						if (!(Int32.TryParse(originalData[iDataTop].ToString(), out idataNum)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}
					}
					iByteNow				= idataNum;
					// A count of zero returns success with idataNum set to 0 and the output arrays
					// not replaced.
					if (iByteNow == 0)
					{
						retCode				= DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
							(int)ERR_RETURN_CAM.ERR_NO);
						return retCode;
					}

					if (intFileVer != 1)
					{
						// Records start right after the count field, so the start skips 2 bytes,
						// or 1 byte for version 1.
						iPosiNow				= iDataTop + 2;	//ファイルでの現在位置(ファイルの開始位置を0として)
					}
					else
					{
						iPosiNow				= iDataTop + 1;	//ファイルでの現在位置(ファイルの開始位置を0として)
					}
					
					iDataEnd				= 0;	//EEPROMアドレス上位
					iDataPosi				= 0;	//EEPROMアドレス下位
					iDataTop				= 0;	//EEPROM書き込みデータバイト数(data_cnt)
					
					// All three arrays get idataNum entries, since iByteNow equals it here. Being
					// ref parameters, they reach the caller at once, so a failure mid-loop leaves
					// them partly filled.
					strEEPROM				= new string[iByteNow];
					strByte					= new string[idataNum];
					strCamEvr				= new string[idataNum];
					for(i = 0; i < idataNum; i++)
					{
						// Each record is a 2-byte big-endian address, a 1-byte count n, then 2n
						// bytes of text, so a record takes 3 + 2n bytes; with n = 3 that is 9
						// bytes.
						if (!(Int32.TryParse(originalData[iPosiNow].ToString(), out iDataEnd)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}
						++iPosiNow;

						if (!(Int32.TryParse(originalData[iPosiNow].ToString(), out iDataPosi)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}
						++iPosiNow;

						iDataNum			= (iDataEnd << 8) + iDataPosi;
						// The address is formatted as uppercase hex padded to four digits, e.g.
						// bytes 01 2A give 298, shown as "012A".
						strEEPROM[i]		= iDataNum.ToString("X").PadLeft(4, '0');

						if (!(Int32.TryParse(originalData[iPosiNow].ToString(), out iDataTop)))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}
						++iPosiNow;

						// The count becomes two hex digits, e.g. 3 gives "03"; a byte can reach
						// 255, shown as "FF".
						strByte[i]			= iDataTop.ToString("X").PadLeft(2, '0');
						// The data field is read as 2n bytes of UTF-8 text, so n = 3 reads 6
						// bytes. A record with n = 0 decodes to an empty string and fails the
						// whole parse.
						strTemp				= code.GetString(originalData, iPosiNow, iDataTop << 1);
						if (string.IsNullOrEmpty(strTemp))
						{
							// ファイルのフォーマットが不正です
							retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_ABNORMAL,
								(int)ERR_RETURN_CAM.ERR_NG_FILE_FORMAT_BAD);
							throw new AdminConsoleException(retCode);
						}
						strCamEvr[i]		= strTemp;
						// Moves past the data field, so the next record starts at the current
						// position + 2n. Running past the image end throws at the next index or
						// GetString and lands in the generic catch.
						iPosiNow			= (iDataTop << 1) + iPosiNow;
					}

					// 成功
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
						(int)ERR_RETURN_CAM.ERR_NO);
				}
				else
				{
					retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
						(int)ERR_RETURN_CAM.ERR_NO);
					return retCode;
				}

			}

			catch (AdminConsoleException acErr)
			{
				// Same mapping as the other parsers: whatever went wrong, the caller sees only the
				// file-get-failed code.
				WriteAppLog(acErr);
				// カメラ部設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			catch (Exception ex)
			{
				WriteAppLog(ex);
				// カメラ部設定取得に失敗
				retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			finally
			{
				// Success is also reported as OK for the early returns on an empty or zero-count
				// list.
				if (blnSucFlag == DeviceCtrl.IsSuccess(retCode))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}

				result = (DateTime.Now - start);
				//[所要時間][Function名] 処理名：{0}秒[処理結果：OK/NG]
				Debug.WriteLine(String.Format(
					 "【所要時間】カメラ部設定取得処理: {0}秒 結果:{1}"
					, result.TotalSeconds
					, strResult));
			}
			
			return retCode;
		}
		//--------------------------------------------------------------------------

		// カメラ部設定アップロード大容量対応機種用
		//--------------------------------------------------------------------------
        /// <summary>
        /// カメラ部設定アップロード大容量対応機種用
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="idataNum"></param>
        /// <param name="strEEPROM"></param>
        /// <param name="strByte"></param>
        /// <param name="strCamEvr"></param>
        /// <returns></returns>
		protected virtual int UploadCamEvr2(IPAddress ipAddr, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr)
		{

			// This base version returns the success code without using any argument; because the
			// method is virtual, a derived class can replace it.
			int retCode = DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
				(int)ERR_RETURN_CAM.ERR_NO);


			return retCode;

		}
		//--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        /// <summary>
        /// 機種毎の.datファイルをコピーし、カメラにSDカードへの設定バックアップを要求する。
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <returns></returns>
        protected int SDCardChangeCamera(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
			int nRetCode						= (int)ERR_RETURN_DEVICEINFO.ERR_SUCCESSS;
			bool bSuccessFlag					= true;
			String strFilePath					= null;
			WebResult oWebResult				= null;
			AdminConsoleException errAC			= null;
			ProtocolHttp HttpCtrl				= null;
			Exception errEx						= null;
			String strResult;
			int nErrExInfo						= (int)ERR_RETURN_DEVICEINFO.ERR_SUCCESSS;
			String strMCap					= null;
			String strChangeModelNo			= null;
			int rErrExModelNo					= -1;
			DateTime start						= DateTime.Now;
			TimeSpan result;

			//機種変更
			strChangeModelNo				= string.Empty;
			// The source file is strWinSaveFileName plus ".dat" inside strWinSavePath.
			strFilePath 	= String.Format("{0}.dat", strWinSaveFileName);
			strFilePath		= Path.Combine(strWinSavePath, strFilePath);
			// ChangeModelNoName resolves the saved file name to a model number. Comparing with
			// bSuccessFlag (true) means the copy step runs only when that lookup succeeds. Two
			// model numbers are then swapped for another model's number, so their copy takes that
			// model's file name.
			if (DeviceInfoBasic.ChangeModelNoName(SystemAdmin.eSaDeviceKinds.CAMERA
					, strWinSaveFileName, ref rErrExModelNo, ref strChangeModelNo) == bSuccessFlag)
			{
				// 型番からファイル名を変更
				if (strChangeModelNo.CompareTo("SF346") == 0)
				{
					strChangeModelNo				= "SF336";
				}
				else if (strChangeModelNo.CompareTo("SF342") == 0)
				{
					strChangeModelNo				= "SF332";
				}
				else if (strChangeModelNo.CompareTo("SW458") == 0)
				{
					//機種名が SW458M かどうか調べる。
					nErrExInfo					= strWinSaveFileName.IndexOf("SW458M");
					// IndexOf returns -1 when the text is absent, so the variant name is used only
					// when the saved file name contains it somewhere; nErrExInfo is scratch here.
					if (0 <= nErrExInfo)
					{
						strChangeModelNo			= "SW458M";
					}
				}
				// The target is the lower-cased model number plus ".dat" in the same folder, e.g.
				// "SF336" becomes "sf336.dat".
				strChangeModelNo				= String.Format("{0}.dat",
													strChangeModelNo.ToLower(CultureInfo.CurrentCulture));
				strChangeModelNo				= Path.Combine(strWinSavePath, strChangeModelNo);

				// 機種変更時は.datのコピーを行う。
				if ((!String.IsNullOrEmpty(strFilePath)) && (true == File.Exists(strFilePath)))
				{
					// bSuccessFlag is passed as the overwrite flag, so an existing target file is
					// replaced. This copy runs outside the try, so an I/O exception here reaches
					// the caller instead of becoming a result code.
					File.Copy(strFilePath, strChangeModelNo, bSuccessFlag);
				}
			}

			// The timer restarts here, so the Debug duration covers only the HTTP request.
			start = DateTime.Now;

			try
			{
				// 送信データ
				oWebResult				= null;
				// The locals are reused: strMCap holds the password, strChangeModelNo the user
				// name and nErrExInfo the port. All three are read from fields that
				// UserAuthenticationProc may have replaced.
				strMCap					= m_strAdminPassword;
				strChangeModelNo		= m_strAdminUserName;
				nErrExInfo				= m_nHttpPortNo;
				HttpCtrl				= new ProtocolHttp(ipAddr, nErrExInfo, strChangeModelNo, strMCap);
				// Asks the camera by HTTP GET to back up its settings to the SD card; the reply is
				// read as HTML text.
				oWebResult				= HttpCtrl.HttpGet("/cgi-bin/sdcard?cmd=bkup_settings", StdProtocolCommon.ResponseTypes.HTML_TEXT);
				// A non-success HTTP status is only logged; the method still reports success
				// below.
				if (false == HttpCtrl.IsSuccess(oWebResult.StatusCode))
				{
					SharedInstance.AppLog.Write(String.Format("sdcard?cmd=bkup_settings {0}",
						oWebResult.StatusCode));
				}
				
				nRetCode	= DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
					(int)ERR_RETURN_CAM.ERR_NO);
			}

			//自前作成例外
			catch (AdminConsoleException acErr)
			{
				errAC			= acErr;
				WriteAppLog(errAC);
				// A thrown AdminConsoleException keeps its own error code here, unlike the
				// parsers, which replace it.
				nRetCode		= errAC.ErrorCode;
			}

			//例外
			catch (Exception ex)
			{
				errEx			= ex;
				WriteAppLog(errEx);
				// SDカード設定バックアップに失敗
				nRetCode		= DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_FILE_OPE_PCS,
					(int)ERR_RETURN_CAM.ERR_FILE_PCS_GET_FAIL);
			}

			finally
			{
				if (bSuccessFlag == DeviceCtrl.IsSuccess(nRetCode))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}

				result = (DateTime.Now - start);
				//[所要時間][Function名] 処理名：{0}秒[処理結果：OK/NG]
				Debug.WriteLine(String.Format(
					 "【所要時間】sdcard?cmd=bkup_settings: {0}秒 IPv4Address:{1} 結果:{2}"
					, result.TotalSeconds
					, ConvertIp.ToString(ipAddr.GetAddressBytes())
					, strResult));
			}

			return nRetCode;
		}
		//--------------------------------------------------------------------------

        /// <summary>
        /// ユーザ認証情報の作成および設定
        /// </summary>
        /// <param name="camera">UI設定値</param>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="setData">/dataファイル 書き込みデータ</param>
        /// <param name="CGISendError"></param>
        /// <returns>処理結果</returns>
		protected int UserAuthenticationProc(CameraBase camera, IPAddress ipAddr, String setData, ref int CGISendError)
		{
			bool bSuccessFlag		= true;
			Lorvolin.Bus.AdminConsole.AcSettingCtrl.AcSettingCtrl cgi;
			int iRet;
			int iErrorCode;
			Dictionary<string, int> delete_user_list;
			List<int> CgiSendError	= null;
			int nErrExUserNo;
			ProtocolHttp errHttpCtrl;

			String	strTemp;
			object 	objTempUserName		= null;	//ユーザ名取得
			object 	objTempPassword		= null;	//パスワード(管理用)
			// One AcSettingCtrl instance sends every batch below and collects each batch's send
			// errors.
			cgi = new Lorvolin.Bus.AdminConsole.AcSettingCtrl.AcSettingCtrl();

			// The whole procedure runs only when SecurityRegistCheck returns true; otherwise
			// success is returned and nothing is sent.
			if (bSuccessFlag == camera.SecurityRegistCheck())
			{
				// The camera object builds the list of users to delete from setData.
				delete_user_list = camera.GetSecurityUserList(setData);

				// 01.既存のユーザーを削除する
				nErrExUserNo						= camera.CreateCgiTextDelUserName(delete_user_list);
				// Each CreateCgiText call returns a status before ExecCGIs sends
				// camera.CgiSendTable. Success or the file-not-found warning lets the step go on;
				// any other value marks the camera NG and stops with a user-CGI error.
				if ((nErrExUserNo != (int)CGIControl.ERR_SENDING_CGI.ERR_SUCCESS)
						&& (nErrExUserNo != (int)CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND))
				{
					camera.SetItemValue(CameraBase.DeviceProperty.STATE, CameraBase.eState.NG);
					return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
						(int)ERR_RETURN_DEVICEINFO.ERR_NG_CREATE_CGI_USER);
				}

				// CGI送信
				errHttpCtrl = HttpCtrl;
				// Sends through the HttpCtrl field, which at this point still holds the login it
				// had on entry.
				iRet		= cgi.ExecCGIs(camera.HttpMethodsType,
					errHttpCtrl, camera.CgiSendTable);

				// The send-error list is copied onto the camera after every batch, so at the end
				// camera.CgiSendError holds the one from the last batch sent.
				cgi.GetSendErrorCGI(ref CgiSendError);
				camera.CgiSendError = CgiSendError;

				// A send failure whose detail is a 1xx reply or another 2xx reply counts as a
				// warning: it is stored in CGISendError, overwriting any earlier warning, and the
				// steps go on. Any other detail stops with an abnormal code. Send failures, unlike
				// creation failures, do not set the camera state to NG.
				if (!DeviceCtrl.IsSuccess(iRet))
				{
					if ((DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_1XX_GOT)
						&& (DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_2XX_OTHER))
					{
						return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
							(int)DeviceCtrl.GetDllErrDetail(iRet));
					}
					else {
						//Warningの場合にCGI送信結果を格納
						CGISendError = iRet;
					}
				}

				// 02.ユーザー[01]の名称を変更する
				nErrExUserNo = 0;
				// nErrExUserNo is reset to 0 and passed by ref. Steps 02 and 03 run only if it is
				// still 0 afterwards; otherwise only step 04 follows.
				iErrorCode = camera.CreateCgiTextRegistAdminUser(ref nErrExUserNo);
				if ((iErrorCode != (int)CGIControl.ERR_SENDING_CGI.ERR_SUCCESS)
						&& (iErrorCode != (int)CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND))
				{
					camera.SetItemValue(CameraBase.DeviceProperty.STATE, CameraBase.eState.NG);
					return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
						(int)ERR_RETURN_DEVICEINFO.ERR_NG_CREATE_CGI_USER);
				}

				//04.のみの時はここを通らない！
				if (0 == nErrExUserNo)
				{
					// CGI送信

					errHttpCtrl = HttpCtrl;
					iRet		= cgi.ExecCGIs(camera.HttpMethodsType,
						errHttpCtrl, camera.CgiSendTable);

					cgi.GetSendErrorCGI(ref CgiSendError);
					camera.CgiSendError = CgiSendError;

					if (!DeviceCtrl.IsSuccess(iRet))
					{
						if ((DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_1XX_GOT)
							&& (DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_2XX_OTHER))
						{
							return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
								(int)DeviceCtrl.GetDllErrDetail(iRet));
						}
						else {
							//Warningの場合にCGI送信結果を格納
							CGISendError = iRet;
						}
					}

					// 03.新しい認証情報で接続し、元のユーザーを削除する
					strTemp = m_strAdminUserName;	//元のユーザ名
					// The old user name is kept in strTemp before the fields take the new name and
					// password read from the camera.
					camera.GetItemValue(CameraBase.DeviceProperty.USER_INFO_NAME, ref objTempUserName);
					// From here on, m_strAdminUserName, m_strAdminPassword and HttpCtrl hold the
					// new account for the rest of this method and for later calls on this object,
					// such as SDCardChangeCamera. The cast throws InvalidCastException if the
					// stored item is not a string, and nothing here catches it.
					m_strAdminUserName		= (string)objTempUserName;
					camera.GetItemValue(CameraBase.DeviceProperty.USER_INFO_PASSWORD, ref objTempPassword);
					m_strAdminPassword		= (string)objTempPassword;

					// Httpコントロールクラスの取得
					this.HttpCtrl = new ProtocolHttp(ipAddr, this.m_nHttpPortNo,
															m_strAdminUserName, m_strAdminPassword);
	
					// 更新
					delete_user_list = new Dictionary<string, int>();
					// The deletion list holds only the old user name, and this batch is sent over
					// the new connection built just above.
					delete_user_list.Add(strTemp, 1);
					nErrExUserNo		= camera.CreateCgiTextDelUserName(delete_user_list);
					if ((nErrExUserNo != (int)CGIControl.ERR_SENDING_CGI.ERR_SUCCESS)
							&& (nErrExUserNo != (int)CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND))
					{
						camera.SetItemValue(CameraBase.DeviceProperty.STATE, CameraBase.eState.NG);
						return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
							(int)ERR_RETURN_DEVICEINFO.ERR_NG_CREATE_CGI_USER);
					}

					// CGI送信
					errHttpCtrl	= HttpCtrl;
					iRet		= cgi.ExecCGIs(camera.HttpMethodsType,
											errHttpCtrl,
											camera.CgiSendTable);

					cgi.GetSendErrorCGI(ref CgiSendError);
					camera.CgiSendError = CgiSendError;

					if (!DeviceCtrl.IsSuccess(iRet))
					{
						if ((DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_1XX_GOT)
							&& (DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_2XX_OTHER))
						{
							return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
								(int)DeviceCtrl.GetDllErrDetail(iRet));
						}
						else {
							//Warningの場合にCGI送信結果を格納
							CGISendError = iRet;
						}
					}
				}

				// 04.ユーザ情報を作成し、カメラの認証情報を更新する
				iErrorCode = camera.CreateCgiTextRegistAllUser();
				// Step 04 runs whether or not steps 02 and 03 did, and sends over whichever
				// connection HttpCtrl holds by now.
				if ((iErrorCode != (int)CGIControl.ERR_SENDING_CGI.ERR_SUCCESS)
						&& (iErrorCode != (int)CGIControl.ERR_SENDING_CGI.ERR_WARNING_CGI_FILE_NOFOUND))
				{
					camera.SetItemValue(CameraBase.DeviceProperty.STATE, CameraBase.eState.NG);
					return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
						(int)ERR_RETURN_DEVICEINFO.ERR_NG_CREATE_CGI_USER);
				}

				// CGI送信
				errHttpCtrl = HttpCtrl;
				iRet		= cgi.ExecCGIs(camera.HttpMethodsType,
											errHttpCtrl,
											camera.CgiSendTable);

				cgi.GetSendErrorCGI(ref CgiSendError);
				camera.CgiSendError = CgiSendError;

				if (!DeviceCtrl.IsSuccess(iRet))
				{
					if ((DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_1XX_GOT)
						&& (DeviceCtrl.GetDllErrDetail(iRet) != (int)ERR_RETURN_WEB.ERR_DETL_HTTP_RESPONSE_2XX_OTHER))
					{
						return	DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_DEVICEINFO.ERR_ABNORMAL,
							(int)DeviceCtrl.GetDllErrDetail(iRet));
					}
					else {
						//Warningの場合にCGI送信結果を格納
						CGISendError = iRet;
					}
				}
			}

			// Warnings do not change this success code; they remain visible in CGISendError and
			// camera.CgiSendError.
			return DeviceCtrl.MakeDllRetCode((int)ERR_RETURN_CAM.ERR_SUCCESSS,
				(int)ERR_RETURN_CAM.ERR_NO);
		}
	}
}
