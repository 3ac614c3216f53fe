/*
 * Implements control of the SC384 camera model on top of CamCtrlNP502, overriding only the steps
 * where this model behaves differently. Settings text is parsed by Setdata1ParamToUpload and
 * Setdata2ParamToUpload into parallel lists of HTTP methods, CGI paths and parameter strings.
 * UploadSetdata1 and UploadSetdata2 then send these one request at a time and stop at the first
 * failure. The setup file moves over FTP: GetFTPInfo downloads it, and UploadFTPInfo writes a
 * local work copy, uploads it and waits for the camera to restart. Both FTP methods open the
 * camera's FTP port first when they fetched the network information themselves, and close it again
 * afterwards. Other overrides read raw data blocks and the mask area over HTTP, replace value
 * tables, and adjust base-class CGI texts, including switching this object's shared CGI name
 * tables to H.264 names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// SC384 camera control
	/// </summary>
	public class CamCtrlSC384 : CamCtrlNP502
	{
		/// < camera function keywords
		private static string[] SET_CAMFUNC_384_TBL = { "PREHOME", "PREAUTO", "PRESELF", "PREIMHOLD", "ZOOM", "PTZDPMODE", "PTZTILT", "PTZENDLESS"};
		/// < camera function CGI parameters
		private static string[] SET_CAMFUNC_PARAM_384_TBL = { "hp", "atmode", "selfreturn", "imghold", "elzoom", "ptz_display", "tlimit", "endless" };

		/// < basic setting keywords
		private static string[] SET_BASIC_384_TBL = { "TIMEDISP", "OSDPOSI", "OSDSIZE", "OSDNAMEDISP", "OSDNAME", "BRIGHTNESSDISP", "UPSIDEDOWN"};
		/// < basic setting CGI parameters
		private static string[] SET_BASIC_PARAM_384_TBL = { "time_display", "display_place", "display_size", "camid_display", "camid", "bright_disp", "upsidedown" };

		/// < image adjust keywords
		private static string[] IMAGE_ADJUST_384_TBL = { "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "MEGASD", "SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL", "BW,", "BWLEVEL", "BWTIME", "DARKCOMP", "RVOL", "BVOL",  "FACESD"};
		/// < image adjust CGI parameters
		private static string[] IMAGE_ADJUST_PARAM_384_TBL = { "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd", "shutter", "agc", "dnr", "chroma", "pedestal", "black_white", "black_white_level", "black_white_time", "dark_revise", "rvol", "bvol", "sd_face" };
        /// < image adjust keywords (mask area)
        private static string[] IMAGE_ADJUST_384_TBL2 = { "CGI_IMAGE_ADJUST_MASKAREA" };
        /// < image adjust CGI parameters (mask area)
        private static string[] IMAGE_ADJUST_PARAM_384_TBL2 = { "mask=set&maskarea" };

        /// < motion detection area keywords
		private static string[] VMDAREA_384_TBL = { "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1",
													"VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2",
													"VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3",
													"VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4",
													"VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4",
													"PRENO", "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4",
													"VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4", "VMDLIGHTC"
												};
        /// < motion detection area CGI parameters
		private static string[] VMDAREA_PARAM_384_TBL = { "area1_ulx", "area1_uly", "area1_brx", "area1_bry",
														  "area2_ulx", "area2_uly", "area2_brx", "area2_bry",
														  "area3_ulx", "area3_uly", "area3_brx", "area3_bry",
														  "area4_ulx", "area4_uly", "area4_brx", "area4_bry",
														  "area1_th", "area2_th", "area3_th", "area4_th",
														  "preno=0", "area1_state", "area2_state", "area3_state", "area4_state",
														  "area_sens", "area_sens2", "area_sens3", "area_sens4" , "suspend_ld"
                                                        };
        /// < current setup file name
        protected string CurrentSetupFile3 { get { return m_CurSetupFileName; } }
        /// < setup folder on the camera
        protected string SetupFolderRoot;
        /// < setup file name used for upload
        protected string DefaultNewSetupFile;

        /// <summary>
        /// Model number
        /// </summary>
        public override int ModelNo
		{
			get { return 55;}
		}

		/// <summary>
		/// Current setup file name
		/// </summary>
		public string CurSetupFileName
		{
			// Returns m_CurSetupFileName through CurrentSetupFile3. DownloadSetupFile(ipAddr,
			// path) also uses this name as the local file name.
			get { return CurrentSetupFile3; }
		}

        /// <summary>
        /// Setup folder name
        /// </summary>
        public string SetupFolerName
        {
            // Returns SetupFolderRoot, which the constructor sets to C:\. UploadFTPInfo changes to
            // this folder on the camera's FTP server before uploading.
            get { return SetupFolderRoot; }
        }

        /// <summary>
        /// Setup file name used for upload
        /// </summary>
        public string NewSetupFileName
        {
            // Returns DefaultNewSetupFile. UploadFTPInfo uses it both as the name of the local
            // work copy and as the file name written on the camera.
            get { return DefaultNewSetupFile; }
        }

		/// <summary>
		/// Constructor
		/// </summary>
		public CamCtrlSC384()
		{
			// Fixed values that UploadFTPInfo reads through NewSetupFileName and SetupFolerName.
			try
			{
				DefaultNewSetupFile = "iprosetup.dat";
				SetupFolderRoot = @"C:\";
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
				// The object is disposed before the exception is rethrown, so a failed
				// construction gives the caller no instance.
				Dispose(true);

				throw;
			}
		}

		#region Upload / download

        /// <summary>
		/// Downloads the setup file
		/// </summary>
		/// <param name="ipAddr">IP address</param>
		/// <param name="strWinSavePath">local save path</param>
		/// <returns>result code</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
		{
			string strCurSetupFile = CurrentSetupFile3;
			// Both overloads forward to DownloadSetupFile_Multi with false as the last argument.
			// This one uses the current setup file name as the local file name.
			return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strCurSetupFile, false);
		}

		/// <summary>
		/// Downloads the setup file
		/// </summary>
		/// <param name="ipAddr">IP address</param>
		/// <param name="strWinSavePath">local save path</param>
		/// <param name="strWinSaveFileName">local file name</param>
		/// <returns>result code</returns>
		public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
		{
			// Same download, but with a local file name chosen by the caller.
			return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false);
		}

		/// <summary>
		/// Uploads the additional settings 1
		/// </summary>
		/// <param name="ipAddr">IP address</param>
		/// <param name="strSetData">settings text</param>
		/// <returns>result code</returns>
		public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
		{
			int nRet = 0;

			DateTime sttime = DateTime.Now;
			try
			{
				int[] arryCGIhttpMethod = null;
				string[] arryCGINames = null, arryCGIParms = null;
				// Fills three parallel arrays: index i holds the HTTP method, CGI path and
				// parameters of the i-th request. Setdata1ParamToUpload always adds a set_vmdarea
				// request because its PRENO entry needs no input, so on success these arrays are
				// set.
				nRet = Setdata1ParamToUpload(strSetData, ref arryCGIhttpMethod, ref arryCGINames, ref arryCGIParms);
				if (DeviceCtrl.IsSuccess(nRet) == false)
				{
					throw new AdminConsoleException(nRet);
				}
				string adminPass = m_strAdminPassword;
				string adminName = m_strAdminUserName;
				int	HttpPortNo = m_nHttpPortNo;

				// One HTTP client, using the stored admin credentials and HTTP port, serves every
				// request in the batch.
				ProtocolHttp httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, adminName, adminPass);

				int nCGIcnt = arryCGINames.Length;
				// Requests are sent in list order, and the order matters: each image_adjust group
				// is preceded by a get_camdetail request with picture=detail.
				for (int i = 0; i < nCGIcnt; i++)
				{
					// POST requests send the parameter string as the body. Any other method is
					// sent as a GET, with the parameters appended after a question mark in the
					// form name?params.
					if ((int)DeviceCtrl.eCgiHttpMethod.Post == arryCGIhttpMethod[i])
					{
						int httpStatus = -1;
						string strResData = string.Empty;
						nRet = httpProtocol.HttpPost(arryCGINames[i], string.Empty, arryCGIParms[i], ref httpStatus, ref strResData);
						if (httpProtocol.IsSuccess(nRet) == false)
						{
							// The first failing request is logged with its URI, CGI, parameters,
							// HTTP status, response text and OS error text. The method then
							// returns at once, so later requests are never sent.
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
								httpProtocol.UriText , arryCGINames[i] , arryCGIParms[i] , httpStatus , strResData , httpProtocol.LastOsError));
							return DeviceCtrl.MakeDllRetCode(5006, nRet);
						}
					}
					else
					{
						string strUri = string.Format("{0}?{1}", arryCGINames[i], arryCGIParms[i]);
						WebResult res = httpProtocol.HttpGet(strUri);
						if (httpProtocol.IsSuccess(res.StatusCode) == false)
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
								httpProtocol.UriText, arryCGINames[i], arryCGIParms[i], res.StatusCode , res.ResponseString , httpProtocol.LastOsError));
							return DeviceCtrl.MakeDllRetCode(5006, res.StatusCode);
						}
					}
				}
				// Reached only when every request in the list succeeded.
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			catch (AdminConsoleException ace)
			{
				// Exceptions that carry a ready code keep that code. Any other exception becomes
				// the 5006/5002 pair.
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			finally
			{
				string strResult;
				// Runs on every exit, including the early returns, and prints the elapsed seconds
				// with an OK or NG verdict taken from nRet.
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", diff.TotalSeconds ,ConvertIp.ToString(ipAddr.GetAddressBytes()) , strResult ));
			}

			return nRet;
		}

        /// <summary>
        /// Uploads the setup file over FTP
        /// </summary>
        /// <param name="ipAddr">IP address</param>
        /// <param name="getsyscfgData">setup file contents</param>
        /// <param name="strFileDataAll">file data</param>
        /// <param name="camNwInfo">network information of the camera (null: acquired here)</param>
        /// <returns>result code</returns>
		public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			// Set only when this call downloads the network information itself. The finally block
			// considers closing the FTP port only in that case.
			bool bAddFlag = false;
            string strWinSavePath = string.Empty;
			string strPcWorkPath = string.Empty;
			ProtocolFtpExt ftpProtocol = null ;
			string adminPass = m_strAdminPassword;
			string adminName = m_strAdminUserName;
			int	HttpPortNo = m_nHttpPortNo;

            ProtocolHttp httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, adminName, adminPass);
			DateTime sttime = DateTime.Now;
			try
			{
				// The work folder is the data path plus the camera's address text, so each camera
				// address gets its own folder.
				strPcWorkPath = SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes());
				if (Directory.Exists(strPcWorkPath) == false)
				{
					Directory.CreateDirectory(strPcWorkPath);
				}

				strWinSavePath = strPcWorkPath + @"\" + NewSetupFileName;

				// An existing work file is left as it is. getsyscfgData is written byte by byte
				// only into a newly created file, and a null array leaves that file empty.
				if (File.Exists(strWinSavePath) == false)
				{
					FileStream orgFileStream = new FileStream(strWinSavePath, FileMode.Create, FileAccess.ReadWrite);
					if (getsyscfgData != null)
					{
						for (int getcnt = 0; getcnt < getsyscfgData.Length; getcnt++)
						{
							orgFileStream.WriteByte(getsyscfgData[getcnt]);
						}
					}
					orgFileStream.Close();
				}

				// open the FTP port when the network information is acquired here
				if (camNwInfo == null)
				{
					// When the caller supplies network information, no port is opened or closed
					// here. Otherwise the information is downloaded over HTTP, and the FTP port is
					// opened through the camera if FTP is not already reachable.
					bAddFlag = true;
					camNwInfo = new CamNetworkInfo();
					nRet = camNwInfo.DownloadNetworkInfo(httpProtocol);
					if (DeviceCtrl.IsSuccess(nRet) == false)
					{
						// A failed network-information download aborts with 7047, with the HTTP
						// result as the detail.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRet));
					}
					if (camNwInfo.CanAccessFtp == false)
					{
						nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpProtocol, string.Empty);
						if (DeviceCtrl.IsSuccess(nRet) == false)
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRet));
						}
					}					
				}

				// FTP connect
				ftpProtocol = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
				// The FTP session uses FtpPortNo and the AdminUserName and AdminPassword
				// properties, not the m_ fields read above for HTTP.
				nRet = ftpProtocol.Connect();
				if (ftpProtocol.IsSuccess(nRet) == false)
				{
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRet));
				}

				// change to the setup folder
				nRet = ftpProtocol.ChangeDirectory(SetupFolerName);
				// A 550 reply to the directory change does not stop the upload. Any other failure
				// aborts with 5013.
				if (ftpProtocol.IsSuccess(nRet) == false)
				{
					if (550 != nRet)
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRet));
					}

					ftpProtocol.Disconnect();
				}

				// upload the setup file
				nRet = ftpProtocol.UploadFile(strWinSavePath, NewSetupFileName);
				// On upload failure the session is closed first. If FTP was not reachable, the
				// port is also closed here before the method returns 7046 with the FTP reply as
				// detail.
				if (ftpProtocol.IsSuccess(nRet) == false)
				{
					SharedInstance.AppLog.Write(string.Format("Err: Upload the setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(ipAddr.GetAddressBytes()), nRet));
					// FTP disconnect
					ftpProtocol.Disconnect();

					if (camNwInfo.CanAccessFtp == false)
					{
						ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProtocol, string.Empty);
					}

					return DeviceCtrl.MakeDllRetCode(7046, nRet);
				}
				// FTP disconnect
				ftpProtocol.Disconnect();

				// wait for the camera to restart
				WaitForReboot();

                // Reached after WaitForReboot, which takes at least 60 seconds unless m_IsAbort is
                // set.
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			finally
			{
				// Cleanup runs on every path, and an FTP session that is still connected is closed
				// first.
				if (null != ftpProtocol && true == ftpProtocol.IsConnected)
				{
					ftpProtocol.Disconnect();
				}
				// close the port opened for FTP
				if (bAddFlag == true && null != camNwInfo && camNwInfo.CanAccessFtp == false)
				{
					// Entry 1 of m_OpenedPortStateArry is the flag checked for FTP, and the port
					// is closed only while it is set. A failed close replaces the result with
					// 5012, even after a successful upload.
					bool bFtpOpen = m_OpenedPortStateArry[1];
					if (true == bFtpOpen)
					{
						int nRetHttp = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProtocol , string.Empty);
						if (DeviceCtrl.IsSuccess(nRetHttp) == false)
						{
							nRet = DeviceCtrl.MakeDllRetCode(5012, nRetHttp);
						}
					}
				}

				// The local copy is removed whatever the outcome, and its per-address folder after
				// it when nothing else is left in the folder.
				if (false == string.IsNullOrEmpty(strWinSavePath) && true == File.Exists(strWinSavePath))
				{
					File.Delete(strWinSavePath);
					if (true == Directory.Exists(strPcWorkPath) && Directory.GetFileSystemEntries(strPcWorkPath).Length == 0)
					{
						Directory.Delete(strPcWorkPath);
					}
				}

				string strResult;
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", diff.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), strResult));
			}
			return nRet;
		}

        /// <summary>
        /// Uploads the additional settings 2
        /// </summary>
        /// <param name="ipAddr">IP address</param>
        /// <param name="strSetData">settings text</param>
        /// <param name="camNwInfo">network information of the camera</param>
        /// <returns>result code</returns>
		public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;

			DateTime sttime = DateTime.Now;
			try
			{
				int[] arryCGIhttpMethod = null;
				string[] arryCGINames = null, arryCGIParms = null;
				bool[] arrReboot = null;
				// Besides the request arrays, arrReboot marks each request after which the camera
				// restarts. camNwInfo is passed through so that an unchanged network speed is not
				// sent.
				nRet = Setdata2ParamToUpload(strSetData, ref arryCGIhttpMethod, ref arryCGINames, ref arryCGIParms, ref arrReboot, camNwInfo);
				if (DeviceCtrl.IsSuccess(nRet) == false)
				{
					throw new AdminConsoleException(nRet);
				}
				string adminPass = m_strAdminPassword;
				string adminName = m_strAdminUserName;
				int HttpPortNo = m_nHttpPortNo;

				ProtocolHttp httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, adminName, adminPass);

				// Setdata2ParamToUpload leaves the arrays null when neither bandwidth nor speed
				// produced a request. The count is then zero, nothing is sent, and the method
				// reports success.
				int nCGIcnt = (null == arryCGINames) ? 0 : arryCGINames.Length;
				for (int i = 0; i < nCGIcnt; i++)
				{
					if ((int)DeviceCtrl.eCgiHttpMethod.Post == arryCGIhttpMethod[i])
					{
						int httpStatus = -1;
						string strResData = string.Empty;
						nRet = httpProtocol.HttpPost(arryCGINames[i], string.Empty, arryCGIParms[i], ref httpStatus, ref strResData);
						if (httpProtocol.IsSuccess(nRet) == false)
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
								httpProtocol.UriText, arryCGINames[i], arryCGIParms[i], httpStatus, strResData, httpProtocol.LastOsError));
							return DeviceCtrl.MakeDllRetCode(5006, nRet);
						}

						// wait for the restart when the setting needs one
						if (true == arrReboot[i])
						{
							// Only the network speed request carries a true flag, so only that
							// request is followed by the restart wait of at least 60 seconds.
							WaitForReboot();
						}
					}
					else
					{
						string strUri = string.Format("{0}?{1}", arryCGINames[i], arryCGIParms[i]);
						WebResult res = httpProtocol.HttpGet(strUri);
						if (httpProtocol.IsSuccess(res.StatusCode) == false)
						{
							SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
								httpProtocol.UriText, arryCGINames[i], arryCGIParms[i], res.StatusCode, res.ResponseString, httpProtocol.LastOsError));
							return DeviceCtrl.MakeDllRetCode(5006, res.StatusCode);
						}

						// wait for the restart when the setting needs one
						if (true == arrReboot[i])
						{
							WaitForReboot();
						}
					}
				}
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			finally
			{
				string strResult;
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}",diff.TotalSeconds,ConvertIp.ToString(ipAddr.GetAddressBytes()),strResult));
			}

			return nRet;
		}

		#endregion
		#region Waiting

		/// <summary>
		/// Waits for the end of a firmware update
		/// </summary>
		/// <param name="iPAddress"></param>
		/// <param name="httpPortNo"></param>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
		{
			// This fixed 60-second sleep ignores m_IsAbort and comes before the base class's own
			// wait.
			Thread.Sleep(60000);
			return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
		}

		/// <summary>
		/// Waits for the camera to restart
		/// </summary>
		/// <returns></returns>
		protected override int WaitForReboot()
		{
			// Sleeps in one-second steps for 60 seconds so that m_IsAbort is checked once per
			// second. It then hands over to the base class's wait.
			int waitingSec = 0;
			do
			{
				if (m_IsAbort == true)
				{
					Debug.WriteLine("再起動待ち中断(i-PROカメラ:SC384)");

					// An abort returns 5000/5061 without calling the base wait.
					return DeviceCtrl.MakeDllRetCode(5000, 5061);
				}

				Thread.Sleep(1000);

				waitingSec++;
			} while (waitingSec < 60);

			return base.WaitForReboot();
		}

		#endregion

		#region CGI tables
		/// <summary>
		/// Creates the CGI parameter name table
		/// </summary>
		protected override void CreateCgiParameterNameTable()
		{
			base.CreateCgiParameterNameTable();
		}

		/// <summary>
		/// Creates the upload CGI sequence
		/// </summary>
		protected override void CreateUploadCgiSequence()
		{
			base.CreateUploadCgiSequence();
		}

		#endregion

		#region Camera data acquisition and parameter creation

		/// <summary>
		/// Gets the setup file over FTP
		/// </summary>
		/// <param name="ipAddr">IP address</param>
		/// <returns>result code</returns>
		protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			ProtocolFtpExt ftpProtocol = null;
			LogInfoFtp target = null;
			int[] resFtpCd;
			ProtocolHttp httpProtocol;
			bool bAddFlag = false;

			string admPass = m_strAdminPassword;
			string admName = m_strAdminUserName;
			int HttpPortNo = m_nHttpPortNo;

			httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, admName, admPass);
			DateTime sttime = DateTime.Now;

			try
			{
				// The target is a single file named system.cfg of kind UnitTypes.File, so the file
				// branch below is the one taken.
				target = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");
				string dstPath = strWinSavePath;
				// The local destination folder is created if it is missing, and an existing folder
				// is reused.
				if (false == Directory.Exists(dstPath)) Directory.CreateDirectory(dstPath);

				// open the FTP port when the network information is acquired here
				if (camNwInfo == null)
				{
					// As in UploadFTPInfo, the port is handled here only when the network
					// information is fetched in this call.
					bAddFlag = true;
					camNwInfo = new CamNetworkInfo();
					nRet = camNwInfo.DownloadNetworkInfo(httpProtocol);
					if (DeviceCtrl.IsSuccess(nRet) == false)
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7047, nRet));
					}
					if (camNwInfo.CanAccessFtp == false)
					{
						nRet = OpenPort(DeviceCtrl.UriSchemes.Ftp, httpProtocol, string.Empty);
						if (DeviceCtrl.IsSuccess(nRet) == false)
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5011, nRet));
						}
					}

				}

				// FTP connect
				ftpProtocol = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
				// The same FTP port and credentials as the upload path.
				nRet = ftpProtocol.Connect();
				if (ftpProtocol.IsSuccess(nRet) == false)
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5009, nRet));
				}
				// a missing file or folder (550) is not an error
				resFtpCd = new int[] { 550 };
				// change to the drive folder
				if (string.IsNullOrEmpty(target.DriveName) == false && @"." != target.DriveName)
				{
					// Changes into the target's drive folder unless DriveName is empty or ".". A
					// 550 reply is tolerated, and any other failure aborts with 5013.
					nRet = ftpProtocol.ChangeDirectory(target.DriveName);
					if (ftpProtocol.IsSuccess(nRet) == false)
					{
						if (550 != nRet)
						{
							throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5013, nRet));
						}
						ftpProtocol.Disconnect();
					}
				}

				if (LogInfoFtp.UnitTypes.Folder == target.UnitType)
				{
					// For folder targets, DownloadFtpFolder writes into a subfolder named by
					// SaveFolderName, and resFtpCd lists 550 as an accepted reply.
					nRet = DownloadFtpFolder(ftpProtocol, target.FolderName, Path.Combine(strWinSavePath, target.SaveFolderName), resFtpCd);
					if (DeviceCtrl.IsSuccess(nRet) == false && 550 != DeviceCtrl.GetDllErrDetail(nRet))
					{
						throw new AdminConsoleException(nRet);
					}
				}
				else
				{
					string serverName = string.Format(@"{0}", target.FileName);
					// The server file is saved in strWinSavePath under strWinSaveFileName with
					// ".dat" appended; for example, cam01 becomes cam01.dat.
					string tempName = string.Format(@"{0}.dat", strWinSaveFileName);
					nRet = ftpProtocol.DownloadFile(serverName, Path.Combine(strWinSavePath, tempName));
					// A 550 detail, read with GetDllErrDetail, counts as success. A missing server
					// file therefore ends the call with the success code and no local file.
					if (ftpProtocol.IsSuccess(nRet) == false && 550 != DeviceCtrl.GetDllErrDetail(nRet))
					{
						throw new AdminConsoleException(nRet);
					}
				}

				ftpProtocol.Disconnect();
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				// Unexpected exceptions map to 5007/5002, whereas the upload methods use
				// 5006/5002.
				nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
			}
			finally
			{
				if (null != ftpProtocol && true == ftpProtocol.IsConnected)
				{
					ftpProtocol.Disconnect();
				}
				if (bAddFlag == true && null != camNwInfo && camNwInfo.CanAccessFtp == false)
				{
					// Same port-closing rule as in UploadFTPInfo. A failed close replaces even a
					// success result with 5012.
					bool bFtpOpen = m_OpenedPortStateArry[1];
					if (true == bFtpOpen)
					{
						int nRetHttp = ClosePort(DeviceCtrl.UriSchemes.Ftp, httpProtocol, string.Empty);
						if (DeviceCtrl.IsSuccess(nRetHttp) == false)
						{
							nRet = DeviceCtrl.MakeDllRetCode(5012, nRetHttp);
						}
					}
				}

				string strResult;
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}",diff.TotalSeconds,ConvertIp.ToString(ipAddr.GetAddressBytes()),strResult));

			}
			return nRet;
		}

		/// <summary>
		/// Gets the mask area and appends it to the settings data
		/// <param name="ipAddr">IPAdress</param>
		/// <param name="resData"></param>
		/// </summary>
		protected override int GetSetdata_Mask(System.Net.IPAddress ipAddr, ref byte[] resData)
		{
			int nRet = 0;
			string strResult;

			DateTime sttime = DateTime.Now;
			try
			{
				WebResult res;
				string admPass = m_strAdminPassword;
				string admName = m_strAdminUserName;
				int HttpPortNo = m_nHttpPortNo;

				ProtocolHttp httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, admName, admPass);

				// The mask=start reply contains a "var sMaskArea=" assignment, from which the
				// current mask value is read.
				res = httpProtocol.HttpGet("/cgi-bin/image_adjust?mask=start");
				if (httpProtocol.IsSuccess(res.StatusCode) == false)
				{
					throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, res.StatusCode));
				}

				int ix_start, ix_end;
				string strWork;
				string strAddData;
				string strResDat = string.Copy(res.ResponseString);
				ix_start = 0;
				System.Text.Encoding enc = Encoding.UTF8;

				// The value starts right after the 14-character marker "var sMaskArea=" and runs
				// up to the next ";". For example, "var sMaskArea=abc;" yields "abc".
				ix_start = strResDat.IndexOf("var sMaskArea=", 0);
				ix_end = ix_start + 14;
				int i_strlen = strResDat.IndexOf(";", ix_end) - ix_end;
				strWork = strResDat.Substring(ix_end, i_strlen);
                // The value is prefixed with "CGI_IMAGE_ADJUST_MASKAREA," so the settings text
                // carries it under the keyword that Setdata1ParamToUpload searches for.
                strAddData = IMAGE_ADJUST_384_TBL2[0] + "," + strWork;

				byte[] btAddWork = new byte[enc.GetByteCount(strAddData)];
				btAddWork = enc.GetBytes(strAddData);

				// The tagged text is appended as UTF-8 bytes after the existing content, and
				// resData is replaced by the longer array. resData must not be null; a null array
				// ends in the 5007/5002 catch.
				byte[] bttmp = new byte[resData.Length + btAddWork.Length];
				for (int i = 0; i < resData.Length; i++)
				{
					bttmp[i] = resData[i];
				}
				for (int i = 0; i < btAddWork.Length; i++)
				{
					bttmp[resData.Length + i] = btAddWork[i];
				}
				resData = bttmp;
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);

			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
			}
			finally
			{
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}",diff.TotalSeconds,ConvertIp.ToString(ipAddr.GetAddressBytes()),strResult));
			}

			return nRet;
		}

		/// <summary>
		/// Gets one block of camera data
		/// <param name="ipAddr">IPAdress</param>
		/// </summary>
		/// <param name="numData">number of blocks</param>
		/// <param name="addData">address</param>
		/// <param name="sizeData">size</param>
		/// <param name="resData">data</param>
		protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
		{
			int nRet = 0;
			string strResult;

			DateTime sttime = DateTime.Now;
			try
			{
				WebResult res = null;

				string strWork;
				string strAddr = null;
				string strSize = null;

				ProtocolHttp httpProtocol = new ProtocolHttp(ipAddr, HttpPortNo, AdminUserName, AdminPassword);
				// m_GetCamEvrProcCnt selects the block to read. Below 140, each call reads the
				// block whose address and size CamEvrAddrSizeGet gives for that counter, and sets
				// m_GetCamEvrProcFlg. At 140 or more, the flag is cleared and success is returned
				// with no output changed.
				if (m_GetCamEvrProcCnt < 140)
				{
					m_GetCamEvrProcFlg = true;
					PropCameraSC384 camprop = new PropCameraSC384();

					if (false == camprop.CamEvrAddrSizeGet(m_GetCamEvrProcCnt, ref strAddr, ref strSize))
					{
						// A counter with no table entry is reported with the counter itself as the
						// detail.
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, m_GetCamEvrProcCnt));
					}

					// The block is read through cam_evr with mode=re, passing the address and size
					// text exactly as the table gives it.
					string uriText = string.Format("/cgi-bin/cam_evr?mode=re&add={0}&size={1}", strAddr, strSize);
					res = httpProtocol.HttpGet(uriText);
					if (httpProtocol.IsSuccess(res.StatusCode) == false)
					{
						throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, res.StatusCode));
					}

					int ix_start, ix_end;
					byte[] bt1;
					string strResDat = string.Copy(res.ResponseString);
					ix_start = 0;
					System.Text.Encoding enc = Encoding.UTF8;

					// The address value begins 16 characters after the start of "var sAddress",
					// ends at the next double quote, and is parsed as hexadecimal.
					ix_start = strResDat.IndexOf("var sAddress", ix_start);
					ix_end = ix_start + 16;
					int i_strlen = strResDat.IndexOf("\"", ix_end) - ix_end;
					// Hex parsing into Int16 accepts the full 16-bit range, so "FFFF" gives -1,
					// and the cast to ushort turns that back into 65535.
					ushort resCamEvrAdd = (ushort)(Int16.Parse(strResDat.Substring(ix_end, i_strlen), System.Globalization.NumberStyles.AllowHexSpecifier));
					bt1 = System.BitConverter.GetBytes(resCamEvrAdd);
					byte[] btAdd = new byte[bt1.Length];
					// reverse the byte order
					for (int cntaddswap = 0; cntaddswap < btAdd.Length; cntaddswap++)
					{
						// BitConverter uses machine byte order. On a little-endian machine 0x1234
						// gives {0x34, 0x12}, which is reversed here to {0x12, 0x34}.
						btAdd[cntaddswap] = bt1[bt1.Length - cntaddswap - 1];
					}
					addData = btAdd;


					// The search starts after the address match. The size begins 13 characters
					// past "var sSize" and, unlike the address, stays in BitConverter order.
					ix_start = strResDat.IndexOf("var sSize", ix_start + 1);
					ix_end = ix_start + 13;
					int i_strlen2 = strResDat.IndexOf("\"", ix_end) - ix_end;
					ushort resCamEvrSize = (ushort)(Int16.Parse(strResDat.Substring(ix_end, i_strlen2), System.Globalization.NumberStyles.AllowHexSpecifier));
					byte[] bt2 = System.BitConverter.GetBytes(resCamEvrSize);
					sizeData = bt2;

					// The data text begins 13 characters past "var sData" and runs to the next
					// quote. It is returned as its UTF-8 bytes and is not decoded from hex.
					ix_start = strResDat.IndexOf("var sData", ix_start + 1);
					ix_start = ix_start + 13;
					int i_strlen3 = strResDat.IndexOf("\"", ix_start) - ix_start;
					strWork = strResDat.Substring(ix_start, i_strlen3);
					byte[] btAddWork = new byte[enc.GetByteCount(strWork)];
					btAddWork = enc.GetBytes(strWork);
					resData = btAddWork;

					// numData is always a block count of 1 in BitConverter order: formatting 0x01
					// gives "1", which parses back as hex 1.
					ushort num = (ushort)(Int16.Parse(string.Format("{0}", 0x01), System.Globalization.NumberStyles.AllowHexSpecifier));
					byte[] bt3 = System.BitConverter.GetBytes(num);
					numData = bt3;
					nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
				}
				else
				{
					m_GetCamEvrProcFlg = false;
					nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
					return nRet;
				}

			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5007, 5002);
			}
			finally
			{
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}",diff.TotalSeconds,ConvertIp.ToString(ipAddr.GetAddressBytes()),strResult));
			}

			return nRet;
		}

        /// <summary>
        /// Creates the CGI list for the additional settings 1
        /// </summary>
        /// <param name="strSetData">settings text</param>
        /// <param name="iCGIhttpMethod">HTTP method of each CGI</param>
        /// <param name="strCGIName">CGI names</param>
        /// <param name="strCGIParm">CGI parameters</param>
        /// <returns>result code</returns>
		protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
		{
			int nRet = 0;
			int index;
			int index1;
			int index2;
			// multitemp collects the name=value pairs of the current CGI group and is cleared each
			// time a group is emitted.
			List<string> multitemp = new List<string>();
			// Counts emitted groups rather than requests; an image_adjust group adds three
			// requests but counts once. Since the arrays are built from the lists, only whether
			// the count is zero matters.
			int nCGICount = 0;
			List<int> cgihttpMethod = new List<int>();
			List<string> cgiName = new List<string>();
			List<string> cgiParm = new List<string>();

			string strWork;
			string strNew;

			DateTime sttime = DateTime.Now;
			try
			{
				// set_camfunc
				for (int wObjectCount = 0; wObjectCount < SET_CAMFUNC_384_TBL.Length; wObjectCount++)
				{
					index = 0;
					index1 = 0;
					index2 = 0;
					// Only the first occurrence of each keyword is used, wherever it appears in
					// the text. index1 skips the keyword plus two characters, and the value ends
					// two characters before the next newline. Example: for ZOOM,"2" followed by CR
					// LF at position 0, index1 = 6, the newline is at 9, and the length is 9 - 2 -
					// 6 = 1, giving "2".
					index = strSetData.IndexOf(SET_CAMFUNC_384_TBL[wObjectCount], 0);
					if (index >= 0)
					{
						index1 = index + SET_CAMFUNC_384_TBL[wObjectCount].Length + 2;
						index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
						// With no newline after the value, as on the last line, the length comes
						// out negative, so the value then ends at the next double quote instead.
						if (index2 < 0)
						{
							index2 = strSetData.IndexOf("\"", index1) - index1;
						}
						strNew = strSetData.Substring(index1, index2);

						multitemp.Add(string.Format("{0}={1}", SET_CAMFUNC_PARAM_384_TBL[wObjectCount], strNew));
					}
				}
				if (multitemp.Count > 0)
				{
					nCGICount++;
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					// All camera function pairs go into one POST to set_camfunc, joined by
					// CombainCGIParms.
					cgiName.Add(string.Format("/cgi-bin/set_camfunc"));
					cgiParm.Add(CombainCGIParms(multitemp));
					multitemp.Clear();
				}

				// set_basic
				for (int wObjectCount = 0; wObjectCount < SET_BASIC_384_TBL.Length; wObjectCount++)
				{
					index = 0;
					index1 = 0;
					index2 = 0;
					index = strSetData.IndexOf(SET_BASIC_384_TBL[wObjectCount], 0);
					if (index >= 0)
					{
						index1 = index + SET_BASIC_384_TBL[wObjectCount].Length + 2;
						index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
						if (index2 < 0)
						{
							index2 = strSetData.IndexOf("\"", index1) - index1;
						}
						strWork = strSetData.Substring(index1, index2);

						// an empty camera title is replaced by the default title
						if (SET_BASIC_384_TBL[wObjectCount] == "OSDNAME")
						{
							// The check trims the title, so a title of only spaces counts as
							// blank, but a non-blank title is sent untrimmed.
							string str_osdname = strWork.Trim();
							if (true == string.IsNullOrEmpty(str_osdname))
							{
								strWork = "++++++++++++++++";
							}
						}

						multitemp.Add(string.Format("{0}={1}", SET_BASIC_PARAM_384_TBL[wObjectCount], strWork));
					}
				}
				if (multitemp.Count > 0)
				{
					nCGICount++;
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/set_basic"));
					cgiParm.Add(CombainCGIParms(multitemp));
					multitemp.Clear();
				}

				// image_adjust
				for (int wObjectCount = 0; wObjectCount < IMAGE_ADJUST_384_TBL.Length; wObjectCount++)
				{
					index = 0;
					index1 = 0;
					index2 = 0;
					// "BW," must be at the start of a line
					if (IMAGE_ADJUST_384_TBL[wObjectCount] == "BW,")
					{
						// Only a match at the text start or whose preceding character is a newline
						// is taken. Other matches are stepped past one character at a time until
						// IndexOf returns -1.
						while (index <= strSetData.Length)
						{
							// Each search resumes at index, which is moved one character past a
							// rejected match.
							index = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[wObjectCount], index);
							if (index < 0)
							{
								break;
							}
							// A match at offset 0 has no preceding character, so it is treated as
							// if it followed a newline.
							string dbgBuf = (index == 0) ? "\n" : strSetData.Substring(index - 1, 1);
							if (dbgBuf == "\n")
							{
								// The comma is part of the keyword, so only one more character is
								// skipped instead of two. Because of the comma, this keyword
								// cannot match BWLEVEL, BWTIME or BWC lines.
								index1 = index + IMAGE_ADJUST_384_TBL[wObjectCount].Length + 1;
								index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
								if (index2 < 0)
								{
									index2 = strSetData.IndexOf("\"", index1) - index1;
								}
								strWork = strSetData.Substring(index1, index2);

								multitemp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL[wObjectCount], strWork));
								break;
							}
							index = index + 1;
						}
						// The BW entry is fully handled by the loop above, so the generic lookup
						// below is skipped for it.
						continue;
					}
					index = strSetData.IndexOf(IMAGE_ADJUST_384_TBL[wObjectCount], 0);

					if (index >= 0)
					{
						index1 = index + IMAGE_ADJUST_384_TBL[wObjectCount].Length + 2;
						index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
						// the last item ends with a quotation mark
						if (index2 < 0)
						{
							index2 = strSetData.IndexOf("\"", index1) - index1;
						}
						strWork = strSetData.Substring(index1, index2);

						multitemp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL[wObjectCount], strWork));
					}
				}

				if (multitemp.Count > 0)
				{
					nCGICount++;
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					// The image adjustment pairs are sent as a get_camdetail request with
					// picture=detail, followed by the image_adjust requests that carry all the
					// pairs.
					cgiName.Add(string.Format("/cgi-bin/get_camdetail"));
					cgiParm.Add(string.Format("picture=detail"));
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/image_adjust"));
					cgiParm.Add(CombainCGIParms(multitemp));
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/image_adjust"));
					cgiParm.Add(CombainCGIParms(multitemp));
					multitemp.Clear();
				}

				// image_adjust (mask area)
				for (int wObjectCount = 0; wObjectCount < IMAGE_ADJUST_384_TBL2.Length; wObjectCount++)
				{
					index = 0;
					index1 = 0;
					index2 = 0;
					// The mask keyword is the only entry in IMAGE_ADJUST_384_TBL2, so this branch
					// handles it.
					if (IMAGE_ADJUST_384_TBL2[wObjectCount] == "CGI_IMAGE_ADJUST_MASKAREA")
					{
						index = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[wObjectCount], 0);
						if (index >= 0)
						{
							index1 = index + IMAGE_ADJUST_384_TBL2[wObjectCount].Length + 2;
							index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
							if (index2 < 0)
							{
								index2 = strSetData.IndexOf("\"", index1) - index1;
							}
							strWork = strSetData.Substring(index1, index2);
							StringBuilder sbMask = new StringBuilder();
							// 48 bits of 0/1 are packed into 6 hexadecimal bytes
							if (48 == strWork.Length)
							{
								UInt32 ui_work;
								int ix_step, ix_step2;
								string str_char;
								UInt32 ui_Res;

								// Each run of 8 characters becomes one byte, with the first
								// character weighing 0x80 and the last 0x01. For example,
								// "10000001" gives 0x81, which is written as two hex digits. A
								// character that does not parse as a digit adds nothing.
								for (ix_step = 0; ix_step < strWork.Length; ix_step += 8)
								{
									ix_step2 = 0;
									ui_Res = 0;
									ui_work = 0x0080;
									while (ix_step2 < 8)
									{
										str_char = strWork.Substring((ix_step2 + ix_step), 1);
										int r_Work = 0;
										if (true == int.TryParse(str_char, out r_Work))
										{
											ui_Res = (UInt32)r_Work * ui_work + ui_Res;
										}
										ix_step2++;
										ui_work = ui_work >> 1;
									}
									sbMask.Append(String.Format("{0:x2}", ui_Res));
								}
							}
							else
							{
								// Any length other than 48 sends twelve zeros, an all-zero 6-byte
								// value.
								sbMask.Append("000000000000");
							}

							string workstr = sbMask.ToString();
							// Upper-cased, so a byte such as 0xab is sent as "AB".
							workstr = workstr.ToUpper();
							// The parameter name already carries "mask=set&", so the pair becomes
							// mask=set&maskarea= followed by the hex text.
							multitemp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL2[wObjectCount], workstr));
						}
					}
					else
					{
						index = strSetData.IndexOf(IMAGE_ADJUST_384_TBL2[wObjectCount], 0);
						if (index >= 0)
						{
							index1 = index + IMAGE_ADJUST_384_TBL2[wObjectCount].Length + 2;
							index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
							if (index2 < 0)
							{
								index2 = strSetData.IndexOf("\"", index1) - index1;
							}
							strWork = strSetData.Substring(index1, index2);
							strWork = strWork.ToUpper();
							multitemp.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_384_TBL2[wObjectCount], strWork));
						}
					}
				}
				if (multitemp.Count > 0)
				{
					nCGICount++;
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/get_camdetail"));
					cgiParm.Add(string.Format("picture=detail"));
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/image_adjust"));
					cgiParm.Add(CombainCGIParms(multitemp));
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/image_adjust"));
					cgiParm.Add(CombainCGIParms(multitemp));
					multitemp.Clear();
				}

				// set_vmdarea
				for (int wObjectCount = 0; wObjectCount < VMDAREA_384_TBL.Length; wObjectCount++)
				{
					if (VMDAREA_384_TBL[wObjectCount] == "PRENO")
					{
						// PRENO takes no value from the text; its table entry "preno=0" is added
						// as it is. This makes the group non-empty on every call, so set_vmdarea
						// is always requested.
						multitemp.Add(string.Format("{0}", VMDAREA_PARAM_384_TBL[wObjectCount]));
					}
					else
					{
						index = 0;
						index1 = 0;
						index2 = 0;
						index = strSetData.IndexOf(VMDAREA_384_TBL[wObjectCount], 0);
						if (index >= 0)
						{
							index1 = index + VMDAREA_384_TBL[wObjectCount].Length + 2;
							index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
							if (index2 < 0)
							{
								index2 = strSetData.IndexOf("\"", index1) - index1;
							}
							// A zero-length value is widened to the two characters at the same
							// position.
							if (index2 == 0)
							{
								index2 = 2;
							}
							strNew = strSetData.Substring(index1, index2);

							multitemp.Add(string.Format("{0}={1}", VMDAREA_PARAM_384_TBL[wObjectCount], strNew));
						}
					}
				}


				if (multitemp.Count > 0)
				{
					nCGICount++;
					cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
					cgiName.Add(string.Format("/cgi-bin/set_vmdarea"));
					cgiParm.Add(CombainCGIParms(multitemp));
					multitemp.Clear();
				}

				// Always true by this point because of the set_vmdarea group, so the arrays always
				// replace whatever the caller passed in.
				if (nCGICount > 0)
				{
					iCGIhttpMethod = cgihttpMethod.ToArray();
					strCGIName = cgiName.ToArray();
					strCGIParm = cgiParm.ToArray();
				}
				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				// Malformed text, such as a value with neither a closing newline nor a quote,
				// makes Substring throw, and the call ends here with 5006/5002.
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			finally
			{
				string strResult;
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}",diff.TotalSeconds,strResult));
			}

			return nRet;
		}

		/// <summary>
		/// Creates the CGI list for the additional settings 2
		/// </summary>
		/// <param name="strSetData">settings text</param>
		/// <param name="iCGIhttpMethod">HTTP method of each CGI</param>
		/// <param name="strCGIName">CGI names</param>
		/// <param name="strCGIParm">CGI parameters</param>
		/// <param name="breboot">whether the camera restarts after each CGI</param>
		/// <param name="camNwInfo">network information of the camera</param>
		/// <returns>result code</returns>
		protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod,
													ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
		{
			int nRet = 0;
			int index;
			int index1;
			int index2;
			int nCGICount = 0;

			List<int> cgihttpMethod = new List<int>();
			List<string> cgiName = new List<string>();
			List<string> cgiParm = new List<string>();
			List<bool> cgiRsetFlg = new List<bool>();

			string strWork;


			DateTime sttime = DateTime.Now;
			try
			{
				// bandwidth ("BWC" at the start of a line)
				index = 0;
				// A match not preceded by a newline is stepped past by one character. The first
				// qualifying match ends the loop, so at most one bandwidth request is made.
				while (index <= strSetData.Length)
				{
					index = strSetData.IndexOf("BWC", index);
					if (index < 0)
					{
						break;
					}
					string tmpBWC = (index == 0) ? "\n" : strSetData.Substring(index - 1, 1);
					if (tmpBWC == "\n")
					{
						// index + 5 skips "BWC" plus two characters. For BWC,"2048" followed by CR
						// LF at position 0, index1 is 5, the newline is at 11, and the length is
						// 11 - 2 - 5 = 4, giving "2048".
						index1 = index + 5;
						index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
						if (index2 < 0)
						{
							index2 = strSetData.IndexOf("\"", index1) - index1;
						}
						strWork = strSetData.Substring(index1, index2);

						nCGICount++;
						cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
						cgiName.Add(string.Format("/cgi-bin/set_bandwidth"));
						cgiParm.Add(string.Format("bandwidth={0}", strWork));
						// A bandwidth change is not followed by the restart wait.
						cgiRsetFlg.Add(false);
						break;
					}
					index = index + 1;
				}

				// network speed (the camera restarts when it changes)
				index = 0;
				// SPEED is searched for anywhere in the text and only its first match is used. The
				// value starts 7 characters in, which is the keyword plus two characters.
				index = strSetData.IndexOf("SPEED", 0);
				if (index >= 0)
				{
					index1 = index + 7;
					index2 = strSetData.IndexOf("\n", index1) + (-2 - index1);
					if (index2 < 0)
					{
						index2 = strSetData.IndexOf("\"", index1) - index1;
					}
					strWork = strSetData.Substring(index1, index2);
					// The request is made only when the value differs from the camera's current
					// speed. camNwInfo must therefore not be null when SPEED is present; otherwise
					// the exception is reported as 5006/5002.
					if (strWork != camNwInfo.GetNetworkSpeed)
					{
						nCGICount++;
						cgihttpMethod.Add((int)DeviceCtrl.eCgiHttpMethod.Post);
						cgiName.Add(string.Format("/cgi-bin/network"));
						cgiParm.Add(string.Format("speed={0}", strWork));
						// True marks this as a restarting request, so UploadSetdata2 waits after
						// sending it.
						cgiRsetFlg.Add(true);
					}
				}

				// When neither keyword produced a request, the output arrays stay as passed in.
				// UploadSetdata2 passes null and then sends nothing.
				if (nCGICount > 0)
				{
					iCGIhttpMethod = cgihttpMethod.ToArray();
					strCGIName = cgiName.ToArray();
					strCGIParm = cgiParm.ToArray();
					breboot = cgiRsetFlg.ToArray();
				}

				nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
			}
			catch (AdminConsoleException ace)
			{
				WriteAppLog(ace);
				nRet = ace.ErrorCode;
			}
			catch (Exception ex)
			{
				WriteAppLog(ex);
				nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
			}
			finally
			{
				string strResult;
				if (true == DeviceCtrl.IsSuccess(nRet))
				{
					strResult = "OK";
				}
				else
				{
					strResult = "NG";
				}
				TimeSpan diff = DateTime.Now - sttime;
				Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", diff.TotalSeconds, strResult));
			}

			return nRet;
		}

		#endregion

		#region Device value tables and CGI creation

		#region Device value tables

		/// <summary>
		/// Audio sensitivity table
		/// </summary>
		protected override void CreateDeviceValTableAudioSens()
		{
			base.CreateDeviceValTableAudioSens();
		}

		/// <summary>
		/// JPEG resolution table
		/// </summary>
		protected override void CreateDeviceValTableJpegResolution()
		{
			base.CreateDeviceValTableJpegResolution();
		}

		/// <summary>
		/// MPEG resolution table
		/// </summary>
		protected override void CreateDeviceValTableMpegResolution()
		{
			base.CreateDeviceValTableMpegResolution();
		}

		/// <summary>
		/// MPEG transmission priority table
		/// </summary>
		protected override void CreateDeviceValTableMpegTransmissionPriority()
		{
			// Indices 0 and 1 map to the device values 0 and 1. The table is stored under key 15
			// of m_DeviceValTable, replacing any entry already there.
			Dictionary<int, object> transmissionPriorityArry = new Dictionary<int, object>();
			transmissionPriorityArry.Add(0, 0);
			transmissionPriorityArry.Add(1, 1);

			if (true == m_DeviceValTable.ContainsKey(15))
			{
				m_DeviceValTable[15] = transmissionPriorityArry;
			}
			else
			{
				m_DeviceValTable.Add(15, transmissionPriorityArry);
			}
		}

		/// <summary>
		/// MPEG frame rate table (1/3/5/7.5/10/15/20/30)
		/// </summary>
		protected override void CreateDeviceValTableMpegFramerate()
		{
			// Maps a list index to a frame rate text; for example, index 3 gives "7.5". Stored
			// under key 21, replacing any earlier entry.
			Dictionary<int, object> frameRateArry = new Dictionary<int, object>();
			frameRateArry.Add(0, "1");
			frameRateArry.Add(1, "3");
			frameRateArry.Add(2, "5");
			frameRateArry.Add(3, "7.5");
			frameRateArry.Add(4, "10");
			frameRateArry.Add(5, "15");
			frameRateArry.Add(6, "20");
			frameRateArry.Add(7, "30");

			if (true == m_DeviceValTable.ContainsKey(21))
			{
				m_DeviceValTable[21] = frameRateArry;
			}
			else
			{
				m_DeviceValTable.Add(21, frameRateArry);
			}
		}

		/// <summary>
		/// MPEG bandwidth table
		/// </summary>
		protected override void CreateDeviceValTableMpegBandwidth()
		{
			base.CreateDeviceValTableMpegBandwidth();
		}

		/// <summary>
		/// Motion detection sensitivity table
		/// </summary>
		protected override void CreateDeviceValTableVmdDetectSensitive()
		{
			base.CreateDeviceValTableVmdDetectSensitive();
		}

		#endregion

		#region CGI creation

		/// <summary>
		/// Creates the MPEG CGI texts (switches to the H.264 CGI names when needed)
		/// </summary>
		/// <param name="deviceProperty">device property</param>
		/// <param name="strCGITexts">CGI texts</param>
		/// <returns>result code</returns>
		protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera prop = (PropCamera)deviceProperty;
			// Nothing is added when property 22 is not marked for upload, and 0 is returned as the
			// no-error result.
			if (false == prop.UploadTargetFlag[22])
			{
				return 0;
			}

			int protoKind = (int)(prop.GetValue(22));
			// A protocol value of 0 rewrites this object's CGI name and parameter tables to the
			// H.264 names before the base class builds the texts. Nothing here switches them back,
			// so later builds on the same object also use the H.264 names.
			if (0 == protoKind)
			{
				ChangeToMpegH264CGI();
			}
			return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
		}

		/// <summary>
		/// Creates the MPEG (2nd stream) CGI texts (switches to the H.264 CGI names when needed)
		/// </summary>
		/// <param name="deviceProperty">device property</param>
		/// <param name="strCGITexts">CGI texts</param>
		/// <returns>result code</returns>
		protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera prop = (PropCamera)deviceProperty;
			if (false == prop.UploadTargetFlag[22])
			{
				return 0;
			}

			int protoKind = (int)(prop.GetValue(22));
			// Same switch as in CreateCgiTextMpeg, made before the second-stream texts are built.
			if (0 == protoKind)
			{
				ChangeToMpegH264CGI();
			}
			return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
		}

		/// <summary>
		/// Creates the JPEG image capture mode CGI texts
		/// </summary>
		/// <param name="deviceProperty">device property</param>
		/// <param name="strCGITexts">CGI texts</param>
		/// <returns>result code</returns>
		protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			PropCamera prop = (PropCamera)deviceProperty;
			// Skipped when property 21 is not marked for upload or this model does not support it.
			if (false == prop.UploadTargetFlag[21])
			{
				return 0;
			}
			if (prop.IsSupportProperty(prop.ModelNo, 21) == false)
			{
				return 0;
			}
			int jpegResolution = (int)(prop.GetValue(21));

			WebResult adpInfo = null;
			adpInfo = eq.HttpGet("/cgi-bin/setdata");
			// A failed read throws AdminConsoleException, using the HTTP status as its code.
			if (eq.IsSuccess(adpInfo.StatusCode) == false)
			{
				throw new AdminConsoleException(adpInfo.StatusCode);
			}

			string strIMAGESELECT = GetKeywordString("IMAGESELECT,\"", adpInfo.ResponseString, true);
			// When the IMAGESELECT value starts with the text for the requested resolution (0
			// gives "1.3m", 1 gives "3m", case ignored), no CGI is added.
			if ((false == string.IsNullOrEmpty(strIMAGESELECT)))
			{
				string strRes = string.Empty;
				// Any other resolution leaves strRes empty. Because IndexOf of an empty string
				// returns 0, such a value also returns 0 without a CGI whenever IMAGESELECT is
				// present.
				if (0 == jpegResolution)
				{
					strRes = "1.3m";
				}
				else if (1 == jpegResolution)
				{
					strRes = "3m";
				}

				// already set
				if (0 == strIMAGESELECT.IndexOf(strRes, StringComparison.CurrentCultureIgnoreCase))
				{
					return 0;
				}
			}

			// Switching to resolution 1 is refused when another setting conflicts. Four camera
			// pages are checked in turn; each returns 16 when a needed value is missing and 17
			// when a conflicting value is found.
			if (1 == jpegResolution)
			{
				// SD card settings
				string strGiUseSd = string.Empty;
				WebResult chk_sd = eq.HttpGet("/admin/setup_sdcard.html");
				if (eq.IsSuccess(chk_sd.StatusCode) == false)
				{
					throw new AdminConsoleException(chk_sd.StatusCode);
				}
				strGiUseSd = FindKeywordByHtmlText(chk_sd.ResponseString, @"var giUseSd =");
				if ((true == string.IsNullOrEmpty(strGiUseSd)))
				{
					return 16;
				}
				else
				{
					// The ";" and quote characters are removed before parsing, and a value that
					// does not parse counts as 0.
					strGiUseSd = strGiUseSd.Replace(";", string.Empty);
					strGiUseSd = strGiUseSd.Replace("\"", string.Empty);
					int iSd = 0;
					int.TryParse(strGiUseSd, out iSd);
					if (1 == iSd)
					{
						string strSdmode = FindKeywordByHtmlText(chk_sd.ResponseString, @"var gsSdMode =");
						if ((true == string.IsNullOrEmpty(strSdmode)))
						{
							return 16;
						}
						// With SD use set to 1 and a mode containing "local", a resolution of 320
						// returns 17.
						if (0 <= strSdmode.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
						{
							string strResolution = FindKeywordByHtmlText(chk_sd.ResponseString, @"var sResolution =");
							if ((true == string.IsNullOrEmpty(strResolution)))
							{
								return 16;
							}
							strResolution = strResolution.Replace(";", string.Empty);
							strResolution = strResolution.Replace("\"", string.Empty);
							int i_resolution = 0;
							int.TryParse(strResolution, out i_resolution);
							if (320 == i_resolution)
							{
								return 17;
							}
						}
					}
				}

				// FTP periodic transmission settings
				WebResult chk_ftp = eq.HttpGet("/admin/setup_tcftp.html");
				if (eq.IsSuccess(chk_ftp.StatusCode) == false)
				{
					throw new AdminConsoleException(chk_ftp.StatusCode);
				}
				string strTimerCtr = FindKeywordByHtmlText(chk_ftp.ResponseString, @"var iTimerCtr =");
				if ((true == string.IsNullOrEmpty(strTimerCtr)))
				{
					return 16;
				}
				else
				{
					strTimerCtr = strTimerCtr.Replace(";", string.Empty);
					strTimerCtr = strTimerCtr.Replace("\"", string.Empty);
					int iTim = 0;
					int.TryParse(strTimerCtr, out iTim);
					// Periodic FTP transmission set to 1 with a resolution of 320 also returns 17.
					if (1 == iTim)
					{
						string strResolution = FindKeywordByHtmlText(chk_ftp.ResponseString, @"var iResolution =");
						if ((true == string.IsNullOrEmpty(strResolution)))
						{
							return 16;
						}
						strResolution = strResolution.Replace(";", string.Empty);
						strResolution = strResolution.Replace("\"", string.Empty);
						int i_resolution = 0;
						int.TryParse(strResolution, out i_resolution);
						if (320 == i_resolution)
						{
							return 17;
						}
					}
				}

				// alarm FTP settings
				WebResult chk_alm = eq.HttpGet("/cgi-bin/get_alarm");
				if (eq.IsSuccess(chk_alm.StatusCode) == false)
				{
					throw new AdminConsoleException(chk_alm.StatusCode);
				}
				string strFtpAlm = FindKeywordByHtmlText(chk_alm.ResponseString, @"var iFtpAlarm =");
				if ((true == string.IsNullOrEmpty(strFtpAlm)))
				{
					return 16;
				}
				else
				{
					strFtpAlm = strFtpAlm.Replace(";", string.Empty);
					strFtpAlm = strFtpAlm.Replace("\"", string.Empty);
					int iAlm = 0;
					int.TryParse(strFtpAlm, out iAlm);
					// Alarm FTP set to 1 with a resolution of 320 also returns 17.
					if (1 == iAlm)
					{
						string strResolution = FindKeywordByHtmlText(chk_alm.ResponseString, @"var sResolution =");
						if ((true == string.IsNullOrEmpty(strResolution)))
						{
							return 16;
						}
						strResolution = strResolution.Replace(";", string.Empty);
						strResolution = strResolution.Replace("\"", string.Empty);
						int i_resolution = 0;
						int.TryParse(strResolution, out i_resolution);
						if (320 == i_resolution)
						{
							return 17;
						}
					}
				}


				// system settings
				WebResult chk_sys = eq.HttpGet("/admin/setup_system.html");
				if (eq.IsSuccess(chk_sys.StatusCode) == false)
				{
					throw new AdminConsoleException(chk_sys.StatusCode);
				}
				string strPriority = FindKeywordByHtmlText(chk_sys.ResponseString, @"var sPriority =");
				if ((true == string.IsNullOrEmpty(strPriority)))
				{
					return 16;
				}
				else
				{
					strPriority = strPriority.Replace(";", string.Empty);
					strPriority = strPriority.Replace("\"", string.Empty);
					int iPri = 0;
					int.TryParse(strPriority, out iPri);
					// A priority of 1 with a kind containing "jpeg" returns 17.
					if (1 == iPri)
					{
						string strDisKind = FindKeywordByHtmlText(chk_sys.ResponseString, @"var skind =");
						if ((true == string.IsNullOrEmpty(strDisKind)))
						{
							return 16;
						}
						if (0 <= strDisKind.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
						{
							return 17;
						}
					}
				}

			}

			string camJpegRes = string.Empty;
			// The JPEG resolution CGI is always built with the value 1, whatever jpegResolution
			// is, and is added before the capture mode CGI.
			int padiret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegResolution, 1, ref camJpegRes);
			if (0 != padiret) return padiret;

			CGIText cmjpeg = new CGIText();
			cmjpeg.CGIName = GetCgiName(eCGIKinds.CamCgiJpeg);
			cmjpeg.CGIParm = camJpegRes;
			strCGITexts.Add(cmjpeg);



			string camJpegMode = string.Empty;
			// The capture mode CGI carries the requested resolution index.
			padiret = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmJpegImageCaptureMode, jpegResolution, ref camJpegMode);
			if (0 != padiret) return padiret;

			CGIText cmMode = new CGIText();
			cmMode.CGIName = GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
			cmMode.CGIParm = camJpegMode;
			strCGITexts.Add(cmMode);
			return 0;
		}


		/// <summary>
		/// Creates the motion detection area CGI text
		/// </summary>
		/// <param name="deviceProperty">device property</param>
		/// <param name="strCGITexts">CGI texts</param>
		/// <returns>result code</returns>
		protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
		{
			int vmdRet;

			PropCamera prop = (PropCamera)deviceProperty;
			// Property 59 must be both marked for upload and true; otherwise nothing is added.
			if (false == prop.UploadTargetFlag[59])
			{
				return 0;
			}
			if (false == (bool)prop.GetValue(59))
			{
				return 0;
			}

			string strCamEtcSet = null;
			List<string> paramList = new List<string>();

			// The maximum item count of property 63 bounds both the coordinate loop and the state
			// loop.
			int cntMax = prop.GetMaximumPropertyItemCount(63);

			// area coordinates
			if (true == prop.IsSupportProperty(prop.ModelNo, 63))
			{
				strCamEtcSet = null;
				if (0 < cntMax)
				{
					AlarmVmdArea areadat;

					// Areas are numbered from 1 in the parameters but read from index cnt - 1;
					// with cntMax 4, indices 0 to 3 become areas 1 to 4. A null area is skipped,
					// and its four coordinates are not sent.
					int cnt = 1;
					do
					{
						object realData = prop.GetValue(63, cnt - 1);

						if (null != realData)
						{
							areadat = (AlarmVmdArea)realData;

							// Each area yields four pairs in this order: upper-left X, upper-left
							// Y, bottom-right X, bottom-right Y.
							vmdRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, cnt, areadat.PosTopLeft.X, ref strCamEtcSet);
							if (0 != vmdRet) return vmdRet;
							paramList.Add(strCamEtcSet);

							vmdRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, cnt, areadat.PosTopLeft.Y, ref strCamEtcSet);
							if (0 != vmdRet) return vmdRet;
							paramList.Add(strCamEtcSet);

							vmdRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, cnt, areadat.PosBottomRight.X, ref strCamEtcSet);
							if (0 != vmdRet) return vmdRet;
							paramList.Add(strCamEtcSet);

							vmdRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, cnt, areadat.PosBottomRight.Y, ref strCamEtcSet);
							if (0 != vmdRet) return vmdRet;
							paramList.Add(strCamEtcSet);
						}
						cnt++;
					} while (cnt - 1 < cntMax);
				}
			}

			// preno=0 is always sent, between the coordinates and the states, matching the PRENO
			// entry used by Setdata1ParamToUpload.
			strCamEtcSet = "preno=0";
			paramList.Add(strCamEtcSet);

			// area states
			if (true == prop.IsSupportProperty(prop.ModelNo, 60))
			{
				strCamEtcSet = null;
				int stateCnt = 0;
				if (0 < cntMax)
				{
					do
					{
						object realData = prop.GetValue(60, stateCnt);
						if (null != realData)
						{
							// States are read from index stateCnt and numbered stateCnt + 1, with
							// true sent as 1 and false as 0.
							vmdRet = CreateCGIParm(CamCtrl.eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, stateCnt + 1, (bool)realData ? 1 : 0, ref strCamEtcSet);
							if (0 != vmdRet) return vmdRet;
							paramList.Add(strCamEtcSet);
						}
						stateCnt++;
					} while (stateCnt < cntMax);
				}

				// detection sensitivity
				if (true == prop.IsSupportProperty(prop.ModelNo, 61) && null != prop.GetValue(61, 0))
				{
					// Sensitivity is sent as the fixed value 8 whenever property 61 has a first
					// value, and that value itself is not used. This check is made only when
					// property 60 is supported.
					strCamEtcSet = "area_sens=8";
					paramList.Add(strCamEtcSet);
				}
			}

			CGIText cmlist = new CGIText();
			cmlist.CGIName = GetCgiName(eCGIKinds.CamCgiVmdArea);
			// All the pairs go into a single CGI text for the motion detection area CGI.
			cmlist.CGIParm = CombainCGIParms(paramList);
			strCGITexts.Add(cmlist);

			return 0;
		}

		/// <summary>
		/// Switches the MPEG CGI names and parameter names to H.264
		/// </summary>
		private void ChangeToMpegH264CGI()
		{
			// Overwrites entries 8 and 9 of m_CgiNameTable with the H.264 CGI names and points
			// eight MPEG parameter kinds at h264_ formats. Each format keeps one {0} slot for the
			// value.
			m_CgiNameTable[8] = "set_h264";
			m_CgiNameTable[9] = "set_h264_2";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
			m_UploadCgiParmNameTable[CamCtrl.eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
		}
		#endregion
		#endregion
	}
}
