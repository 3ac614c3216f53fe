/*
 * Drives one camera channel, indexed by c, through the phases of fetching and writing back a setup
 * file, one small step per call. Each method is one phase. stepModes[c] picks the step: step 0
 * starts a network job, step 1 polls its CheckExe result, and later steps wait for
 * timeout_timer[c] to reach zero. Phases chain by mode number: 2 getinfo, 3 network page, 4 FTP
 * server on, 5 FTP get, 6 FTP server setting from iFtpServer, 7 FTP put, and 8 ping wait, ending
 * at 9 or at -1. A failure stores a MakeDllRetCode result in ether_cam[c].error and moves to -1,
 * or mostly to 6 in the FTP phases. The arrays indexed by c, including retry, rx_timer and
 * timer_pause, are shared by all phases.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{

/************************************/
/*****8****NP244 ダウンロード関係 ********/
/************************************/

public partial class UpDownLoadExe : IDisposable
{
	/// <summary>
	/// Step 0 sends the getinfo request and step 1 reads the reply. Step 2 only waits out
	/// timeout_timer before returning to step 0 to resend. On success the reply fills camType, the
	/// MAC and verup_before, and the phase moves to 3.
	/// </summary>
	private int NP24x_d_cgi_getinfo_read(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);

			if(start_DownloadCAMINF(c) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");

			ChangeModeNo(c, 2, 1);

			if(retry[c]==0) {
				// The timer is loaded only on the first attempt, so a timeout of 30 loads 60. A
				// resend leaves it at the 0 set by the resend branch, so a second silent wait
				// takes the error branch instead of resending again.
				timeout_timer[c] = timeout<<1;
			}

			rx_timer[c]=0;

			// start_1st is set whenever the worker's result is anything other than 23, and step 1
			// repeats this check on every poll.
			if(tEthe_http_GET_xx[c].CheckExe() != 23) {
				start_1st[c] = true;
			}

			return(0);
		}

		if(stepModes[c] == 1) {
			if(tEthe_http_GET_xx[c].CheckExe() != 23) {
				start_1st[c] = true;
			}

			int r = tEthe_http_GET_xx[c].CheckExe();
			if(r == 0) {
				// With no result yet, the step waits until rx_timer reaches 606. It then errors
				// with 5003 if timeout_timer is 0, and otherwise resends through step 2.
				if(rx_timer[c] < 606) {
					return(0);
				}
				else if(timeout_timer[c] == 0) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x エラー NP24x_d_cgi_getinfo_read ①");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5003);
					Stop_Thrd(c);
					ChangeModeNo(c, -1 , 0);

					return(0);
				}
				else {
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x ソフトタイムアウトエラー時の再送");

					retry[c]++;
					Stop_Thrd(c);
					ChangeModeNo(c, 2, 2);
					timeout_timer[c] = 0;
					return(0);
				}
			} 
			if(r == 1) {
				string szRead_buf = string.Copy(tEthe_http_GET_xx[c].ssAckData());

				// net_type 1 and 2 end the run with codes 5010 and 5009. A value of 0 also runs
				// the dat check below, and other values go straight on to the NAME parsing.
				int net_type = SaCamStdafx2.get_CAM_ETHE_VER(c, szRead_buf, SaCamStdafx2.get_ModelNo(c));

				versionChecked[c] = NP24xVersionCheck(c);
				if(net_type == 0)	{
					if(st_mode != 0) {
						// This applies only with st_mode non-zero and xUpDnMode 1: the run stops
						// with 5041 when the version check fails and no dat file exists.
						if((xUpDnMode == 1) && (versionChecked[c] == false) && (CheckDatFile(c) == false)) {
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5041);

							ChangeModeNo(c, -1 , 0);
							return(0);

						}
					}
				}

				// sSaveFileName is set from the reply before net_type is rejected, so it is filled
				// even on the 5010 and 5009 exits.
				sSaveFileName[c] = SetInfoFileName(c, szRead_buf);

				Stop_Thrd(c);
				if(net_type == 1) {
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5010);

					ChangeModeNo(c, -1 , 0);

					return(0);

				}
				if(net_type == 2) {
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5009);

					ChangeModeNo(c, -1 , 0);

					return(0);
				}

				// カメラタイプの決定
				int tag_s = szRead_buf.IndexOf("NAME=",0);
				// For example, "NAME=AB\r\n" at index 0 gives tag_s 5 and tag_e 7, so "AB" is
				// copied. A missing NAME= or CRLF, or an empty value, fails with 5009.
				int tag_e = -1;
				if(tag_s >= 0) {
					tag_s += 5;
					tag_e = szRead_buf.IndexOf("\r\n",tag_s);
				}
				if(tag_s >= 0 && tag_e >= 0 && tag_s < tag_e) {
					SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], szRead_buf.Substring(tag_s, (tag_e - tag_s)), 50);
					string szMAC = SaCamStdafx2.get_Item_ss2(szRead_buf, "MAC=");
					if(szMAC == null){
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5009);

						ChangeModeNo(c, -1 , 0);
						return(0);
					}

					byte[] MAC = new byte[6];
					int ix;
					// Each of the six parts is taken by position 1 to 6, with space or hyphen as
					// separators, and parsed as hex, so a part "1A" gives 26. Convert.ToByte
					// throws on a part that is not hex or is above FF.
					for(ix=0;ix < 6;ix++) {
						MAC[ix] = Convert.ToByte(SaCamStdafx2.get_Item_ss3(szMAC,ix+1," -"),16);
					}
					CamNS244Ext.put_MAC_244(c, MAC);

					verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c],SaCamStdafx2.new_cam_inf[c]);
					// Every value of x leads to phase 3 step 0. The comparison result is kept in
					// verup_before[c].
					int x = verup_before[c];

					if(x == 5) {
						ChangeModeNo(c, 3, 0);
						return(0);
					}
					if(x == 3) {
						ChangeModeNo(c, 3, 0);
						return(0);
					}
					if(x == 0) {
						ChangeModeNo(c, 3, 0);
						return(0);
					}
					if(x == 4) {
						ChangeModeNo(c, 3, 0);
						return(0);
					}
					ChangeModeNo(c, 3, 0);
					return(0);

				}
				else {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x エラー NP24x_d_cgi_getinfo_read ");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002,5009);

					ChangeModeNo(c, -1 , 0);
					return(0);
				}
			}
			else if(r == 7) {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x エラー NP24x_d_cgi_getinfo_read ②");

				// Result 7 stores the worker's HTTP state as the error detail.
				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
				Stop_Thrd(c);
				ChangeModeNo(c, -1 , 0);
				return(0);

			}
			else if(r == 23) {
				// Result 23 only sets timer_pause and keeps the step, so the next call polls
				// again.
				timer_pause[c]=true;
				return(0);
			}
			else {
				// A 403 is logged separately and ends the run without the Stop_Thrd call that the
				// other failures make.
				if(tEthe_http_GET_xx[c].CheckHttpState() == 403) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x エラー NP24x_d_cgi_getinfo_read Forbidden");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
					ChangeModeNo(c, -1 , 0);
					return(0);
				}
				else {
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NP24x エラー NP24x_d_cgi_getinfo_read ③");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());

					Stop_Thrd(c);
					ChangeModeNo(c, -1 , 0);

					return(0);
				}
			}

		}
		else if(stepModes[c] == 2) {
			// This step is reached only after the resend branch, which zeroed timeout_timer, so
			// step 0 runs on the next call.
			if(timeout_timer[c] == 0) {
				ChangeModeNo(c, 2 , 0);
			}

		}

		return(0);

	}

	/// <summary>
	/// Fetches the network settings page, which get_rx_network parses. With st_mode non-zero, the
	/// speed in giSpeed[c] is passed to CamNS244Ext before moving to phase 4.
	/// </summary>
	private int NP24x_d_GET_setup_network(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);

			if(start_setup_network(c) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html");

			ChangeModeNo(c, 3, 1);
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {
			int r = tEthe_http_GET_xx[c].CheckExe();
			// Unlike getinfo, a silent wait has no resend: once timeout_timer is 0, the run ends
			// with 5003.
			if(r == 0) {
				if(timeout_timer[c] == 0) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP24x エラー NP24x_d_GET_setup_network ①");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003,5003);

					Stop_Thrd(c);
					ChangeModeNo(c, -1 , 0);

					return(0);
				}
			}
			else if(r == 1) {

				string szRead_buf = string.Copy(tEthe_http_GET_xx[c].ssAckData());
				// A return of 0 from get_rx_network ends the run with 5009.
				if(get_rx_network(szRead_buf,c) == 0) {
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003,5009);

					Stop_Thrd(c);
					ChangeModeNo(c, -1 , 0);

					return(0);
				}

				if(st_mode != 0) {
					uint speed;
					// A failed parse leaves speed at 0, so "100" passes 100 but an empty or
					// non-numeric string passes 0.
					UInt32.TryParse(giSpeed[c], out speed);
					CamNS244Ext.put_giSpeed_244(c, (int)speed);
				}
				Stop_Thrd(c);
				ChangeModeNo(c, 4 , 0);

				return(0);

			}
			else if(r == 7) {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP24x エラー NP24x_d_GET_setup_network ③");

				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003,tEthe_http_GET_xx[c].CheckHttpState());

				Stop_Thrd(c);
				ChangeModeNo(c, -1 , 0);

				return(0);

			}
			else if(r == 23) {
				timer_pause[c]=true;
			}
			else {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP24x エラー NP24x_d_GET_setup_network ④");

				// A 401 logs one more line. Both branches then store the HTTP state and end the
				// run.
				if(tEthe_http_GET_xx[c].CheckHttpState() == 401) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP24x エラー NP24x_d_GET_setup_network ⑤");

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003,tEthe_http_GET_xx[c].CheckHttpState());
					Stop_Thrd(c);

					ChangeModeNo(c, -1 , 0);

					return(0);
				}
				else {

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003,tEthe_http_GET_xx[c].CheckHttpState());

					Stop_Thrd(c);

					ChangeModeNo(c, -1 , 0);

					return(0);

				}
			}
		}

		return(0);

	}

	/// <summary>
	/// Sends ftpserver=1 before the download, unless the test on iFtpServer[c] skips straight to
	/// phase 5.
	/// </summary>
	private int NP24x_d_cgi_set_server1(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);
			// The skip test looks for a '0' character anywhere in the string: "1" skips straight
			// to mode 5, while "0" or "10" sends the POST.
			if(iFtpServer[c].IndexOf("0",0) < 0) {
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");

				// Assigning mode and step directly and then returning leaves phase 5 to start on
				// the next call.
				mode[c]     = 5;
				stepModes[c] = 0;

				return(0);
			}
			string ver_ok1 = "ftpserver=1";

			if(start_http_POST_set_server(c, ver_ok1) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ver_ok1);

			ChangeModeNo(c, 4, 1);
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {
			int r = tEthe_http_POST_x[c].CheckExe();
			if(r == 0) {
				// The deadline only counts while CheckEnd returns 9000. Any other value reloads
				// timeout_timer, so the deadline restarts on every such poll.
				if(tEthe_http_POST_x[c].CheckEnd() == 9000) {
					if(timeout_timer[c] == 0) {

						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP24x エラー NP24x_d_cgi_set_server1 ①");

						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005,5003);

						Stop_Thrd(c);
						ChangeModeNo(c, -1 , 0);

						return(0);
					}
				}
				else {
					timeout_timer[c] = timeout<<1;
				}
			}
			else if(r == 1) {

				Stop_Thrd(c);
				ChangeModeNo(c, 5 , 0);

				return(0);

			}
			else if(r == 23) {
				timer_pause[c]=true;
			}
			else {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server  NP24x エラー NP24x_d_cgi_set_server1 ③");

				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005,tEthe_http_POST_x[c].CheckHttpState());

				Stop_Thrd(c);
				ChangeModeNo(c, -1 , 0);

				return(0);

			}
		}

		return(0);

	}

	/// <summary>
	/// Fetches the setup file over FTP, or jumps to upload when CheckDatFile finds a dat file. Most
	/// failures go to phase 6 rather than -1, so phase 6 still posts the iFtpServer[c] value.
	/// </summary>
	private int NP24x_d_FTP_download(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);


			// With a dat file, CopyDatToFTPname prepares it and the run goes straight to mode 7,
			// skipping the get.
			if(CheckDatFile(c)) {
				CopyDatToFTPname(c);

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");

				mode[c]     = 7;
				stepModes[c] = 0;

				return(0);
			}


		
			if(start_ftp_Down(c) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP244setup.dat\" の開始");

			ChangeModeNo(c, 5, 1);
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {
			int r = tEthe_ftp_Up_Down[c].CheckExe();
			if(r == 0) {
				// The timeout records 5003 but continues at phase 6.
				if(timeout_timer[c] == 0) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP244setup.dat\" ① エラー ," + Convert.ToString(0));

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000,5003);

					Stop_Thrd(c);
					ChangeModeNo(c, 6 , 0);

					return(0);
				}
			}
			else if(r == 1) {

				Stop_Thrd(c);

				// The file just fetched is copied over the file named by SetUpNEW_PC[c].
				// File.Delete does nothing for a missing file. A failed delete or copy records
				// 5007 and goes to mode 6.
				string path_new = FILEPATH[c]+SetUpOLD_PC[c];
				string path_old = FILEPATH[c]+SetUpNEW_PC[c];

				try {
					System.IO.File.Delete(path_old);
					System.IO.File.Copy(path_new, path_old, true);
				}
				catch(Exception) {
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000,5007);
					ChangeModeNo(c, 6 , 0);
					return(0);
				}

				// With st_mode 0, xUpDnMode 1 goes on to phase 6, and any other value ends with -1
				// and no error code. Otherwise load_upload_data_SEPA must succeed before the
				// upload at phase 7; its failure ends the run without phase 6.
				if(st_mode == 0) {
					if(xUpDnMode == 1)
						ChangeModeNo(c, 6 , 0);
					else
						ChangeModeNo(c, -1 , 0);
				}
				else{
					if(load_upload_data_SEPA(c) < 0){
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000,5007);

						ChangeModeNo(c, -1 , 0);

						return(0);
					}

					ChangeModeNo(c, 7 , 0);

				}
				return(0);

			}
			else if(r == 3) {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP244setup.dat\" ② エラー ," + Convert.ToString(3));

				// Result 3 and any other unlisted result both store the FTP status code and go to
				// phase 6. They differ only in the logged text.
				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());

				Stop_Thrd(c);
				ChangeModeNo(c, 6 , 0);

				return(0);

			}
			else if(r == 23) {
				timer_pause[c]=true;
			} 
			else{

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP244setup.dat\" ③ エラー ," + Convert.ToString(r));

				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());

				Stop_Thrd(c);
				ChangeModeNo(c, 6 , 0);

				return(0);

			}
		}

		return(0);
	}

	/// <summary>
	/// Posts ftpserver=&lt;iFtpServer[c]&gt;, so "0" posts ftpserver=0, and ends the run with -1 on
	/// success. The same '0' test as phase 4 skips the POST and ends the run at once.
	/// </summary>
	private int NP24x_d_cgi_set_server2(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);

			if(iFtpServer[c].IndexOf("0",0) < 0) {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");

				ChangeModeNo(c, -1 , 0);

				return(0);
			}
			string ver_ok1;
			ver_ok1 = "ftpserver="+iFtpServer[c];
			if(start_http_POST_set_server(c, ver_ok1) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ver_ok1);

			ChangeModeNo(c, 6, 1);
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {
			int r = tEthe_http_POST_x[c].CheckExe();
			if(r == 0) {
				// As in phase 4, the deadline restarts unless CheckEnd returns 9000.
				if(tEthe_http_POST_x[c].CheckEnd() == 9000) {
					if(timeout_timer[c] ==0) {

						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ①");

						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006,5003);

						Stop_Thrd(c);
						ChangeModeNo(c, -1 , 0);

						return(0);
					}
				}
				else {
					timeout_timer[c] = timeout<<1;
				}
			}
			else if(r == 1) {
				Stop_Thrd(c);
				ChangeModeNo(c, -1 , 0);

				return(0);

			}
			else if(r == 23) {
				timer_pause[c]=true;
			}
			else {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ②");

				// Failures here use 7006, whereas the first set_server POST uses 7005.
				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006,tEthe_http_POST_x[c].CheckHttpState());

				Stop_Thrd(c);
				ChangeModeNo(c, -1 , 0);

				return(0);

			}
		}

		return(0);

	}

	public static int NP24x_u_start_ready(int c, int timeout)
	{
		return(0);
	}
	/// <summary>
	/// Uploads the setup file over FTP, then waits in step 2 before moving to the ping phase 8.
	/// Failures go to phase 6, which still posts the iFtpServer[c] value.
	/// </summary>
	private int NP24x_u_FTP_upload(int c, int timeout)
	{
		if (stepModes[c] == 0) {
			Stop_Thrd(c);

			if(start_ftp_Up(c) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP244setup.dat\"");

			ChangeModeNo(c, 7, 1);
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {
			int r = tEthe_ftp_Up_Down[c].CheckExe();
			if(r == 0) {
				if(timeout_timer[c] == 0) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP244setup.dat\" ① エラー ," + Convert.ToString(0));

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001,5003);
					Stop_Thrd(c);
					ChangeModeNo(c, 6 , 0);

					return(0);
				}
			}
			else if(r == 1) {

				Stop_Thrd(c);
				ChangeModeNo(c, 7 , 2);
				// This fixed value replaces the caller's timeout for the wait in step 2.
				timeout_timer[c] = 118;

				return(0);

			}
			else if(r == 23) {
				timer_pause[c]=true;
			}
			else {

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP244setup.dat\" ② エラー ," + Convert.ToString(r));
				SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, tEthe_ftp_Up_Down[c].CheckStatusCode());

				Stop_Thrd(c);
				ChangeModeNo(c, 6 , 0);

				return(0);

			}
		}
		else if(stepModes[c] == 2) {
			if(timeout_timer[c] == 0) {
				ChangeModeNo(c, 8 , 0);
			}
		}

		return(0);

	}

	/// <summary>
	/// Waits for three ping successes: one from a job started with argument 5, then two from jobs
	/// started with argument 1. Result 13 restarts the count from step 1. Step 3 waits 18 on
	/// timeout_timer before moving to mode 9.
	/// </summary>
	private int NP24x_u_wait_ping3(int c, int timeout)
	{
		if (stepModes[c] == 0) {

			Stop_Thrd(c);
			if(start_icmp_ping(c,5) < 0) {
				return(0);
			}

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 開始");

			rx_timer[c] = 0;
			ChangeModeNo(c, 8, 1);
			// retry is shared with getinfo and is reset here to count replies.
			retry[c] = 0;
			timeout_timer[c] = timeout<<1;

		}
		else if(stepModes[c] == 1) {

			// rx_timer must reach 10 in step 1, and 2 in step 2, before the result is read.
			if(rx_timer[c] < 10) {
				return(0);
			}

			int r = tEthe_icmp_ping_x[c].CheckExe();
			if(r == 1) {
				Stop_Thrd(c);
				if(start_icmp_ping(c,1) < 0) {
					return(0);
				}

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 1個目受信完了");

				rx_timer[c] = 0;
				ChangeModeNo(c, 8, 2);
				retry[c] = 1;
			}
			else if(r == 13) {

				Stop_Thrd(c);
				if(start_icmp_ping(c,5) < 0) {
					return(0);
				}

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し");

				rx_timer[c] = 0;
				retry[c] = 0;
			}
			else if(r == 23) {
				timer_pause[c]=true;
			}
			else {
				// This branch and its step 2 match return early, so the overall timeout test at
				// the end is not reached. Only results 1, 13 and 23 fall through to it.
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING ５秒送信中  まだ、待ち");

				return(0);
			}

		}
		else if(stepModes[c] == 2) {
			if(rx_timer[c] < 2) {
				return(0);
			}

			int r = tEthe_icmp_ping_x[c].CheckExe();
			if(r == 1) {

				retry[c]++;
				// The first reply in step 1 sets retry to 1. Replies in step 2 raise it to 2 and
				// then 3, and 3 moves to step 3.
				if(retry[c] >= 3) {

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING 3回受信完了");

					// The ping job is not stopped here; step 3 stops it when its wait ends.
					ChangeModeNo(c, 8, 3);

					timeout_timer[c]=18;
					return(0);

				}

				Stop_Thrd(c);
				if(start_icmp_ping(c,1) < 0) {
					return(0);
				}

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING " + retry[c] + "個目受信完了");

				rx_timer[c] = 0;
			}
			else if(r == 13) {

				Stop_Thrd(c);

				if(start_icmp_ping(c,5) < 0) {
					return(0);
				}

				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し");

				rx_timer[c] = 0;
				ChangeModeNo(c, 8, 1);
				retry[c] = 0;

			}
			else if(r == 23) {

				timer_pause[c]=true;
			}
			else {
				return(0);
			}
		}
		else if(stepModes[c] == 3) {
			if(timeout_timer[c] == 0) {

				retry[c] = 0;
				Stop_Thrd(c);
				ChangeModeNo(c, 9 , 0);

			}
			return(0);
		}

		// This test covers steps 0 to 2. A timeout of 0 loads timeout_timer with 0 in step 0, so
		// the run ends here with 7014 on the first call.
		if( stepModes[c] != 3 && timeout_timer[c] == 0) {

			SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > PING タイムアウトエラーで異常終了");

			SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7014,5003);
			Stop_Thrd(c);
			ChangeModeNo(c, -1 , 0);

		}

		return(0);

	}
}

/************************************/
/*****8****   ダウンロード関係 ここまで  ********/
/************************************/

}
