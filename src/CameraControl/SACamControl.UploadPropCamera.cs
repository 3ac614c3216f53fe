/*
 * Uploads or saves camera setup data for one camera slot n and reports progress through callbacks.
 * UpLoadPropCamera clears the slot's old csv/dat log files and picks a target file from the
 * extension in xstrPath[n]. Then, by xnModelNo[n], it either packs xpropCamera[n] into transfer
 * buffers (xUpDnMode 0) or converts the named setup file. The download-save callbacks write
 * xpropCamera[n] to disk when a transfer succeeded, then raise the completion callbacks.
 * New2_StartCallBack and New2_DownloadSaveCallBack bracket a transfer, and the latter resets
 * ether_cam[n].cam_inf to -1. add_nt304 stores slot indexes in the nt304 array of the entry with a
 * matching address, which Old_DownloadSaveCallBack later walks.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	//*******************************************************
	// 
	//  SACamControl はカメラのアップダウンの集約を行う
	// 
	//*******************************************************

	///////////////////////////////////////////////////////////////////////////////
	//							file_cam.C より
	////////////////////////////////////////////////////////////////////////////////
	//	引　数：int n
	//	戻り値：BOOL
	//-----------------------------------------------------------------------------
	public partial class SACamControl : DeviceCtrl, IDisposable
	{
		/// <summary>
		/// Prepares slot n for an upload and returns false on any failure, after a message box for
		/// file errors or a ssFileWrite log line for data errors. n indexes the arrays xnModelNo,
		/// xstrPath and xpropCamera, so it must be within their range. The work depends on the
		/// shared flag xUpDnMode: 0 fills transfer buffers from xpropCamera[n], and any other value
		/// converts the setup file named by xstrPath[n].
		/// </summary>
		private bool UpLoadPropCamera(int n)
		{
			string strPath;

			try
			{
				// CreateDirectory does nothing if the folder already exists, so this fails only on
				// a bad DataPath or missing rights; the file handling below needs the folder.
				Directory.CreateDirectory(SharedInstance.DataPath + "\\DllLog\\");
			}
			catch (Exception ex)
			{
				// Nothing has been deleted at this point, and the user sees the exception text.
				MessageBox.Show(ex.Message, "Error");
				return false;
			}

			// Both names are prefixed with the slot number, e.g. n = 3 gives 3UpLoad_data.csv and
			// 3UpLoad_data.dat, so different slots never share a file.
			strPath = SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "UpLoad_data.csv";
			string path = SharedInstance.DataPath + "\\DllLog\\" + Convert.ToString(n) + "UpLoad_data.dat";

			try
			{
				// Any leftover file from an earlier upload is removed first, so the conversion
				// below writes into a fresh target.
				if (File.Exists(strPath))
				{
					FileAttributes attribOld = File.GetAttributes(strPath);
					// Only the ReadOnly bit is cleared and the other attributes are kept;
					// File.Delete throws on a read-only file, so this step must come before the
					// delete.
					FileAttributes attribNew = attribOld & ~FileAttributes.ReadOnly;
					// SetAttributesメソッドは操作対象のファイル又はディレクトリの属性を設定します。
					File.SetAttributes(strPath, attribNew);
					File.Delete(strPath);
				}

				if (File.Exists(path))
				{
					FileAttributes attribOld = File.GetAttributes(path);
					FileAttributes attribNew = attribOld & ~FileAttributes.ReadOnly;
					// SetAttributesメソッドは操作対象のファイル又はディレクトリの属性を設定します。
					File.SetAttributes(path, attribNew);
					File.Delete(path);
				}
			}
			catch (Exception ex)
			{
				// A delete that throws, for example on a file held open elsewhere, ends the upload
				// here with false.
				MessageBox.Show(ex.Message, "Error");
				return false;
			}

			// Stays null for models 12 to 21, which skip the extension check and never pass it to
			// ConvertCamSetupFileX.
			string szFile = null;

			// カメラの機種を判断
			int inf = xnModelNo[n];

			// csv ファイルと dat ファイルを判断
			switch(inf)
			{
				case 12:	//NT304s = 12,
				case 13:	//NT304s = 13,
				case 14:	//NT304s = 14,
				case 15:	//NT304s = 15,
				case 17:	//NT314s = 17,
				case 18:	//NT314s = 18,
				case 19:	//NT314s = 19,
				case 20:	//NT314s = 20,
				case 16:	//NT304i = 16,
				case 21:	//NT314i = 21,
					break;
				default:
					// IndexOf matches the text anywhere in the path and .csv is tested first, so a
					// name such as a.csv.dat is handled as csv. A path with neither extension is
					// logged and rejected before any model handling.
					if(-1 != xstrPath[n].IndexOf(".csv"))
					{
						szFile = strPath;
					}
					else
					if(-1 != xstrPath[n].IndexOf(".dat"))
					{
						SaCamStdafx2.ssFileWrite(n, "■[*.dat]指定");
						szFile = path;
					}else{
						SaCamStdafx2.ssFileWrite(n, "■エラー■ 指定されたファイルがｃｓｖでもｄａｔでもない[" + xstrPath[n] + "]");
						return false;
					}

					break;
			}

			// 機種ごとに読み込み関数を振り分け
			inf = xnModelNo[n];

			// Each case decides how the camera's data is prepared. In mode 0 the matching
			// Access*Struct.CopyToBuffAll copies camType, Version and the SetupInf blocks of
			// xpropCamera[n] into the buffers for slot n, after SetAll.
			switch(inf)
			{
				case 1:	//270
				{
					if(xUpDnMode == 0)
					{
						xpropCamera[n].SetAll();

						Access244Struct stAccess = new Access244Struct();

						string version = xpropCamera[n].Version;
						Access244Struct.CopyToBuffAll(ref xpropCamera[n].camType,				// ディメンション型
							ref version, ref xpropCamera[n].SetupInf0,							// 文字列型、自作構造体型
							ref xpropCamera[n].SetupInf1, n);									// 自作構造体型

					}
					else
					{
						// Converts the chosen file xstrPath[n] into szFile, the csv or dat path
						// picked above. Any result other than 5000 aborts the upload with false.
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}
				case 2:	//280
				{
					if(xUpDnMode == 0)
					{
						xpropCamera[n].SetAll();

						Access100Struct stAccess = new Access100Struct();

						string version = xpropCamera[n].Version;
						Access100Struct.CopyToBuffAll(ref xpropCamera[n].camType,						// ディメンション型
							ref version , ref xpropCamera[n].SetupInf0,					// string型、自作構造体型
							ref xpropCamera[n].SetupInf1, ref xpropCamera[n].SetupInf2,	// 自作構造体型
							ref xpropCamera[n].SetupInf3, n);							// 自作構造体型
					}
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}
				case 3:
				case 4:
				case 5:
				{
					if(xUpDnMode == 0)
					{
						// Models 3, 4 and 5 share one layout. ModelNo is forced to 3 so that
						// SetAll prepares that layout, then it is set back from xnModelNo[n]; e.g.
						// a model 5 camera is prepared as 3 and ends as 5 again.
						xpropCamera[n].ModelNo = 3;
						xpropCamera[n].SetAll();

						Access202Struct stAccess = new Access202Struct();

						string version = xpropCamera[n].Version;

						Access202Struct.CopyToBuffAll(ref xpropCamera[n].camType,			// ディメンション型
													  ref version, ref xpropCamera[n].SetupInf0,		// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1,
													  ref xpropCamera[n].SetupInf2,
													  ref xpropCamera[n].SetupInf3,
													  ref xpropCamera[n].SetupInf4,
													  ref xpropCamera[n].SetupInf5, n);
						xpropCamera[n].ModelNo = xnModelNo[n];
					}
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}
// 2008.02.15 DF BELLDIX(304)とVERONA(314) 入っていることを追加
				case 12:	//NT304s
				case 13:	//NT304s
				case 14:	//NT304s
				case 15:	//NT304s
				{
					if(xUpDnMode == 0)
					{
						// Slot index within the four nt304 entries: models 12 to 15 map to 0 to 3,
						// e.g. model 14 gives 2.
						int cnt = inf - 12;

						xpropCamera[n].Clr_NT304();
						// Clr_NT304 resets the data before Set_NT304 loads entry cnt, and the same
						// object is passed as both the receiver and the argument.
						xpropCamera[n].Set_NT304(cnt, xpropCamera[n]);

						// 自動TYPEを変えないとFIX_304から取れないので。
						int t_mode = xpropCamera[n].ModelNo;
						
						// ModelNo is 12 only during the SetAll call and is then restored from
						// t_mode, so the camera object's stored model is unchanged afterwards.
						xpropCamera[n].ModelNo=12;

						xpropCamera[n].SetAll();
						xpropCamera[n].ModelNo=t_mode;

						Access304Struct stAccess = new Access304Struct();

						string version = xpropCamera[n].Version;

						Access304Struct.CopyToBuffAll(ref xpropCamera[n].camType,										// ディメンション型
													  ref version, ref xpropCamera[n].SetupInf0,	// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1, 
													  ref xpropCamera[n].SetupInf2, n);
					}

					// These models have no branch for xUpDnMode other than 0, so in that mode
					// nothing is prepared and the method still returns true.
					break;
				}
				case 17:	//NT314s = 17,
				case 18:	//NT314s = 18,
				case 19:	//NT314s = 19,
				case 20:	//NT314s = 20,
				{
					if(xUpDnMode == 0)
					{
						// Same steps as the 12 to 15 block, with models 17 to 20 mapped to 0 to 3,
						// e.g. model 19 gives 2. These models also reuse ModelNo 12 and
						// Access304Struct.
						int cnt = inf - 17;

						xpropCamera[n].Clr_NT304();
						xpropCamera[n].Set_NT304(cnt, xpropCamera[n]);

						// 自動TYPEを変えないとFIX_304から取れないので。
						int t_mode = xpropCamera[n].ModelNo;
						
						xpropCamera[n].ModelNo=12;

						xpropCamera[n].SetAll();
						xpropCamera[n].ModelNo=t_mode;

						Access304Struct stAccess = new Access304Struct();

						string version = xpropCamera[n].Version;

						Access304Struct.CopyToBuffAll(ref xpropCamera[n].camType,										// ディメンション型
													  ref version, ref xpropCamera[n].SetupInf0,	// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1, 
													  ref xpropCamera[n].SetupInf2, n);
					}

					break;
				}
				case 16:	//NT304i = 16,
				case 21:	//NT314i = 21,
				{
					if(xUpDnMode == 0)
					{
						xpropCamera[n].Clr_NT304();
						// Models 16 and 21 always use entry 0.
						xpropCamera[n].Set_NT304(0, xpropCamera[n]);

						int t_mode = xpropCamera[n].ModelNo;
						
						xpropCamera[n].ModelNo = 12;
						xpropCamera[n].SetAll();
						xpropCamera[n].ModelNo = t_mode;

						Access304Struct stAccess = new Access304Struct();

						string version = xpropCamera[n].Version;

						Access304Struct.CopyToBuffAll(ref xpropCamera[n].camType,										// ディメンション型
							ref version, ref xpropCamera[n].SetupInf0,	// string型、自作構造体型
							ref xpropCamera[n].SetupInf1, 
							ref xpropCamera[n].SetupInf2, n);
					}
					else
					{
						// On failure this branch, unlike the others, also reports the end of the
						// upload through ErrorUploadEndCallBak with code 5001 before returning
						// false.
						if(ConvertCamSetupFileCopyNT304(n) == false){
							ErrorUploadEndCallBak(n,5001);
							return false;
						}
					}
					break;
				}
				case 0:	//ORG = 0,
				{
					if(xUpDnMode == 0){

						xpropCamera[n].SetAll();

						Access282Struct stAccess = new Access282Struct();
						string version = xpropCamera[n].Version;

						Access282Struct.CopyToBuffAll(ref xpropCamera[n].camType,	// ディメンション型
													  ref version, ref xpropCamera[n].SetupInf0,			// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1, n);			// 自作構造体型

					}else{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}

				case 8:	//250
				case 9:
				{
					if(xUpDnMode == 0){

						xpropCamera[n].SetAll();
						Access302Struct stAccess = new Access302Struct();
						string version = xpropCamera[n].Version;

						Access302Struct.CopyToBuffAll(ref xpropCamera[n].camType,	// ディメンション型
													  ref version , ref xpropCamera[n].SetupInf0,			// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1, 
													  ref xpropCamera[n].SetupInf2, n);
					}
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}

				case 10:	//270
				case 11:
				{
					// An empty mode-0 branch means these models take nothing from xpropCamera[n]
					// and succeed at once. Only the file-conversion mode does any work for them.
					if(xUpDnMode == 0){ }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					
					break;
				}				
				case 6:		//950
				case 7:
				{
					if(xUpDnMode == 0){

						xpropCamera[n].SetAll();
						Access950Struct stAccess = new Access950Struct();
						string version = xpropCamera[n].Version;

						Access950Struct.CopyToBuffAll(ref xpropCamera[n].camType,	// ディメンション型
													  ref version, ref xpropCamera[n].SetupInf0,			// string型、自作構造体型
													  ref xpropCamera[n].SetupInf1, 
													  ref xpropCamera[n].SetupInf2, n);
					}
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}

					break;
				}

				case 45:	//NTJIB38	АTJIVP-3*
				case 46:	//NTIVB33	ACUIVC-14V
				case 47:	//NTIFB33	CUIFB-F15V/G15V/F18P/M15P
				case 48:	//NTIVB33PVII	CUIVCPV-F18V
				{
					// The remaining cases follow the same pattern: nothing in mode 0, and file
					// conversion with the 5000 check otherwise. A model number must be listed in a
					// case, because any other number reaches the default error.
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}

				case 49:	//NTJIB38	АTJIVP-3*
				case 50:	//NTIVB33	ACUIVC-14V
				case 51:	//NTIFB33	CUIFB-F15V/G15V/F18P/M15P
				case 52:	//NTIVB33PVII	CUIVCPV-F18V
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}

				case 53:	//NTIEB33PS	CUIEB-F18P
				case 54:	//NTIFB33PS	
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}

				case 56:	//NTIVB33G25	CUIVC-G27V
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 55:	//NTIFB33G27P	CUIFC-G27P
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 57:	//NTIEB33G25P	CUIEC-G27P
				case 58:	//NTIVB25G25S	CUIVD-G25S
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 59:	//NTIEB25G25PS	CUIED-G25P
				case 60:	//NTIVF25M65S	CUIVF-M65S
				case 61:	//NTIEF25M65PS 3.4 VIIIM SE
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 88:	//NTIFF25R70S  
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 89:	//NTIEF25R70PS 
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 90:	//NTIVF25G25S	CUIVF-G25S
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 91:	//NTIVF25G40S	CUIVF-G40S
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 92:	//NTIVF25G65S	CUIVF-G65S
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
// 2008.10.09 3.0 改版の他社対応処理
				case 87:	//HDJIV25G25		AW-UE65WG
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
// 2008.12.04 3.0改版でFC160,FC310追加対応
				case 111:	//HDIFV30R70		AW-UE160W
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 93:	//NTJJB65G65P	AW-E650G
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 110:	//NTJJH00R70P	AW-E300W
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 112:	//NTJJH30R70PS	AW-H650W
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 113:	//NTJEF40R70P	AW-E800G
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 114:	//NTJJB65G65PW	AW-E650WG
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
// 2008.10.09 3.0 改版の他社対応処理

				case 95:	//NTJIV25M25(WALL)
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 94:	//NTIFV25M65(WALL)
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 96:	//NTJJV25R70(WALL)
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}

// 2008.02.15 DF BELLDIX(304)とVERONA(314) 入っていることを追加 ↓	
				case 106:	//NTJJB38
				case 107:	//NTJJC38
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 108:	//NTJJB25
				case 109:	//NTJJC25
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 105:	//NTJJV30
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 98:	//NTJIB38	АTJIVP-3*
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 100:	//NTJII33	ACUIVC-14
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 102:	//NTJIF33	CUIFB-F15V/G15V/F18P/M15P
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 104:	//NTJIVPVII	CUIVCPV-F18V
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 97:	//NTJIB38	АTJIVP-3*
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 99:	//NTJII33	ACUIVC-14
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 101:	//NTJIF33	CUIFB-F15V/G15V/F18P/M15P
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 103:	//NTJIVPVII	CUIVCPV-F18V
				{
					if(xUpDnMode == 0) { }
					else
					{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				
				case 115:	//NTIEAA 14W
				{
					if(xUpDnMode == 0) { }
					else{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 116:	//NTIEA 14N
				{
					if(xUpDnMode == 0) { }
					else{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 117:	//NTIFA 14N
				{
					if(xUpDnMode == 0) { }
					else{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
				case 118:	//NTIFAA 14W
				{
					if(xUpDnMode == 0) { }
					else{
						if(ConvertCamSetupFileX(xstrPath[n], szFile) != 5000) return false;
					}
					break;
				}
// 2008.02.15 DF BELLDIX(304)とVERONA(314) 入っていることを追加 ↑
				default:
				{
					// An unknown model number is logged with its value and fails the upload. The
					// earlier file deletions have already taken place.
					SaCamStdafx2.ssFileWrite(n, "■エラー■ 機種が違う[" + inf + "]");
					return false;
				}
			}

			// Reached only when the model was recognised and, in conversion mode, the conversion
			// returned its success code.
			return true;
		}

		/// <summary>
		/// Reports a finished download through xcallback. When ether_cam[n].cam_inf is 12, each of
		/// the four nt304 entries that holds a non-negative slot index k, as filled by add_nt304,
		/// gets its own callback with slot k's model, address and properties, and negative entries
		/// are skipped. Any other cam_inf gives a single callback for n itself.
		/// </summary>
		private void Old_DownloadSaveCallBack(int n, int err, bool sw)
		{
			//カメラのタイプがqVGAマルチ NT304
			if(SaCamStdafx2.ether_cam[n].cam_inf == 12)
			{
				for(int i=0; i<4; i++)
				{
					int k = SaCamStdafx2.ether_cam[n].nt304[i];
					if(k >= 0)
					{
						xcallback(err, xnModelNo[k], xinfoIpAddr[k], xpropCamera[k]);
					}
				}
			}
			else
			{
				xcallback(err, xnModelNo[n], xinfoIpAddr[n], xpropCamera[n]);
			}
		}

		/// <summary>
		/// Saves the downloaded settings and then raises m_callbackUpDown whatever the outcome.
		/// Saving happens only when UpDownLoadExeMode is 0, IsSuccess(err) is true and sw is true.
		/// A failed save replaces err with MakeDllRetCode(5007, 5008), so the callback and the log
		/// see that code instead of the transfer result.
		/// </summary>
		private void New_DownloadSaveCallBack(int n, int err, bool sw)
		{
			bool bRet = true;
			string ret = null;

			if (UpDownLoadExeMode == 0)
			{
				// bRet is fixed at true, so these comparisons just test IsSuccess(err) and
				// checkNT3x4 for true.
				if (bRet == IsSuccess(err) && sw)
				{
					// The target is the slot's folder joined with the info file name from
					// upDownLoadExe; Path.Combine inserts the separator, so a folder X and a name
					// Y give X\Y.
					ret = System.IO.Path.Combine(xstrPath[n], upDownLoadExe.GetInfoFileName(n));
					 
					// NT304とNT314かどうか
					if (bRet == checkNT3x4(xnModelNo[n]))
					{
						SaCamStdafx2.ssFileWrite(n, "■ NT304 Save to [" + ret + "]");
						
						// Models for which checkNT3x4 is true are written by DownloadSaveNT304.
						// All others go through DeviceFileFormat, whose ConvertCamSetupFile must
						// return 1 to count as success.
						if(DownloadSaveNT304(n, ret) == false)
						{
							err = DeviceCtrl.MakeDllRetCode(5007, 5008);
						}
					}
					else
					{
						SaCamStdafx2.ssFileWrite(n, "■ Save to [" + ret + "]");
						// The using block disposes the formatter even if the conversion throws.
						using (DeviceFileFormat deviceFileFormat = new DeviceFileFormat())
						{
							if (deviceFileFormat.ConvertCamSetupFile(xpropCamera[n], ret) != 1)
							{
								err = DeviceCtrl.MakeDllRetCode(5007, 5008);
							}
						}
					}
				}
			}

			// ポーリング
			m_callbackUpDown(err, xnModelNo[n], xinfoIpAddr[n]);
			// The log records the address, slot, model, and the class and detail parts taken back
			// out of err.
			SaCamStdafx2.ssFileWrite(n, "■ カメラ通信終了時のコールバック関数の呼出 " + "[" + SaCamStdafx2.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr) + "]" + " Model[" + n + "]=[" + xnModelNo[n] + "]" + " Class=[" + DeviceCtrl.GetDllErrClass(err) + "]" + " Detail=[" + DeviceCtrl.GetDllErrDetail(err) + "]");
		}

		/// <summary>
		/// Raises the progress-start notification for slot n. It is skipped when
		/// ether_cam[n].cam_inf is -1, the value New2_DownloadSaveCallBack leaves when it finishes,
		/// so a start that arrives after the end of a transfer is not reported.
		/// </summary>
		private void New2_StartCallBack(int n, bool sw)
		{
			// 対象カメラが処理中のときだけ開始のコールバックを行う
			if (SaCamStdafx2.ether_cam[n].cam_inf != -1)
			{
			int err = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);	// 無事なのでDLL戻り値で正常値を作る。
			TargetDeviceInfo targetDeviceInfo = 
				   new TargetDeviceInfo(SystemAdmin.eProgressDeviceStates.eProgress, err, 
										(int)DeviceType, xnModelNo[n], xinfoIpAddr[n].IpAddr, xinfoIpAddr[n].MacAddr);

			// The info is passed by ref, so SetDevinfCallBack can amend it before
			// m_callbackUpDownloadState receives it.
			SetDevinfCallBack(n, ref targetDeviceInfo);
			m_callbackUpDownloadState(targetDeviceInfo);

			SaCamStdafx2.ssFileWrite(n, "■ Cam Callback(Oct)Start " + "[" + SaCamStdafx2.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr) + "]" + " Model[" + n + "]=[" + xnModelNo[n] + "]" + " Class=[" + DeviceCtrl.GetDllErrClass(err) + "]" + " Detail=[" + DeviceCtrl.GetDllErrDetail(err) + "]");
			}
		}

		/// <summary>
		/// Uses the same save rules as New_DownloadSaveCallBack. Completion is then reported as an
		/// eComplete TargetDeviceInfo through m_callbackUpDownloadState, carrying err as changed by
		/// any failed save.
		/// </summary>
		private void New2_DownloadSaveCallBack(int n, int err, bool sw)
		{
			bool bRet = true;
			string ret = null;

			if (UpDownLoadExeMode == 0)
			{
				if (bRet == IsSuccess(err) && sw)
				{
					ret = System.IO.Path.Combine(xstrPath[n], upDownLoadExe.GetInfoFileName(n));
					 
					// NT304とNT314かどうか
					if (bRet == checkNT3x4(xnModelNo[n]))
					{
						SaCamStdafx2.ssFileWrite(n, "■ NT304 Save to [" + ret + "]");
						
						if(DownloadSaveNT304(n, ret) == false)
						{
							err = DeviceCtrl.MakeDllRetCode(5007, 5008);
						}
					}
					else
					{
						SaCamStdafx2.ssFileWrite(n, "■ Save to [" + ret + "]");
						using (DeviceFileFormat deviceFileFormat = new DeviceFileFormat())
						{
							if (deviceFileFormat.ConvertCamSetupFile(xpropCamera[n], ret) != 1)
							{
								err = DeviceCtrl.MakeDllRetCode(5007, 5008);
							}
						}
					}
				}
			}

			// ポーリング
			TargetDeviceInfo targetDeviceInfo = 
				   new TargetDeviceInfo(SystemAdmin.eProgressDeviceStates.eComplete, err, 
										(int)DeviceType, xnModelNo[n], xinfoIpAddr[n].IpAddr, xinfoIpAddr[n].MacAddr);

			SetDevinfCallBack(n, ref targetDeviceInfo);
			m_callbackUpDownloadState(targetDeviceInfo);
			SaCamStdafx2.ssFileWrite(n, "■ Cam Callback(Oct)End " + "[" + SaCamStdafx2.convertADDRtoString((uint)xinfoIpAddr[n].IpAddr) + "]" + " Model[" + n + "]=[" + xnModelNo[n] + "]" + " Class=[" + DeviceCtrl.GetDllErrClass(err) + "]" + " Detail=[" + DeviceCtrl.GetDllErrDetail(err) + "]");
			// Clearing check and setting cam_inf to -1 marks slot n as idle. New2_StartCallBack
			// tests cam_inf for this, so these lines come after the completion callback has been
			// raised.
			SaCamStdafx2.ether_cam[n].check = false;
			SaCamStdafx2.ether_cam[n].cam_inf  = -1;
		}
		//***********************************************************************
		//
		//ＮＴ304関連用
		//
		//***********************************************************************
		private int add_nt304(int inf, int num, InfoIpAddr InfoIpAddr)
		{
			int n;
			int i;
			string ip_addr;

			// Links slot num to the earlier entry with the same address. The first entry among 0
			// to num-1 whose ip_addr text equals this address gets num stored in one of its nt304
			// entries, and that entry's index is returned, or -1 when none matches. The match is
			// on formatted text, so both sides must use the convertADDRtoString format.
			string p = SaCamStdafx2.convertADDRtoString((uint)InfoIpAddr.IpAddr);

			Debug.WriteLine("NT304。InfoIpAddr->IpAddr = " + p);

			for(i=0; i<num; i++){

				ip_addr = SaCamStdafx2.ether_cam[i].ip_addr;
				Debug.WriteLine("NT304。SX(SaCamStdafx2::ether_cam[n]->ip_addr) = " + ip_addr);

				if(ip_addr == p)
				{
					break;
				}
			}

			// The loop ran off the end, so no earlier entry shares the address and nothing is
			// recorded.
			if(i >= num) {

				Debug.WriteLine("NT304。合わない。-1で返す。");
				return -1;
			}
			
			// Example: inf 14, num 5 and a match at i 2 store ether_cam[2].nt304[2] = 5 and return
			// 2. Models 17 to 20 fill the same nt304 array. Any other inf records nothing but
			// still returns the matching index.
			if(inf >= 12 && inf <= 15 )
			{
				n = inf - 12;
				SaCamStdafx2.ether_cam[i].nt304[n] = num;
				Debug.WriteLine("NT304。合ったのでそこに追加。SaCamStdafx2::ether_cam[" + i + "].nt304[" + n + "] = " + num);
				
			}
			else
			if(inf >= 17 && inf <= 20)
			{
				n = inf - 17;
				SaCamStdafx2.ether_cam[i].nt304[n] = num;
				Debug.WriteLine("NT314。合ったのでそこに追加。SaCamStdafx2::ether_cam[" + i + "].nt314[" + n + "] = " + num);
			}

			return i;
		}
	}
}
