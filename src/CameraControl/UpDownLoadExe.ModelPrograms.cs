/*
 * Holds one step dispatcher per camera model for downloading and uploading settings, plus the
 * preparation of NT304 upload data. Each *_prog method reads mode[c] for camera c, runs the single
 * model-specific step that matches, and returns 0 whatever the step reports. So one call runs at
 * most one step, and these dispatchers never assign mode[c] themselves.
 * load_upload_data_SEPA_NT304 loads saved NT304 system data for a camera, overlays network values
 * and the FTP-server and rate choices from the class arrays, then rewrites those string arrays
 * from the values read back. get_rx_setdata_502 keeps a received text per camera in
 * cgi_bin_setdata.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl {
	public partial class UpDownLoadExe : IDisposable {

		#region NT304ユニキャスト  由来コード

		/// <summary>
		/// NT304ユニキャスト用
		/// ユニキャスト専用 読み込みデータ処理
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns>条件により読み、RECのみ場合：0</returns>
		private int load_upload_data_SEPA_NT304(int c)
		{
			// When the camera is reported absent, this returns 0 without loading or writing
			// anything. The normal end also returns 0, so the result does not tell the two
			// outcomes apart.
			if (!xsaCamControl.CamExist(c, SaCamStdafx2.ether_cam[c].cam_inf)) {
				return(0);
			}

			// The path is a plain string concatenation of FILEPATH[c] and SetUpNEW_PC[c], with no
			// separator inserted between them.
			CamNT304Ext.Load_tp_sysData_304(FILEPATH[c] + SetUpNEW_PC[c], c, 12);


			// This second load takes only the directory FILEPATH[c] and the same trailing argument
			// 12. Both loads run before any field below is written.
			CamNT304Ext.Load_tp_sysData_304_ETC(FILEPATH[c], c, 12);

			#region カメラ固有データ格納

			// These writes come after both loads, so these per-camera array values are the last
			// ones this method puts into these fields for camera c.
			CamNT304Ext.put_sIpAddressE_304(c, (UInt32)IpAddr[c]);
			CamNT304Ext.put_sSubnetMaskE_304(c, (UInt32)SubNetMask[c]);
			CamNT304Ext.put_sDefaultGatewayE_304(c, (UInt32)DefaultGateWay[c]);
			CamNT304Ext.put_ulHttpPortNo_304(c, HttpPortNum[c]);
			CamNT304Ext.put_ucDhcp_304(c, Dhcp[c]);
			#endregion


			#region 5SEPAユニキャストで追加

			// ftpサーバ
			if (String.Compare(iFtpServer[c], "1") == 0) {
				// Only text that String.Compare finds equal to "1" sets the flag to 1. Null
				// compares as less than "1", so null, empty, " 1", "01" or any other text stores
				// 0.
				CamNT304Ext.set_sysD304_uhFtpserver(c, (UInt16)1);
			}
			else {
				CamNT304Ext.set_sysD304_uhFtpserver(c, (UInt16)0);
			}

			/* レート送出間隔 */
			if (String.Compare(giSpeed[c], "5") == 0) {
				// Texts "2" to "5" store the same rate, so every rate this method writes is in the
				// range 1 to 5.
				CamNT304Ext.put_ucCrspSpeed_304(c, 5);
			}
			else if (String.Compare(giSpeed[c], "4") == 0) {
				CamNT304Ext.put_ucCrspSpeed_304(c, 4);
			}
			else if (String.Compare(giSpeed[c], "3") == 0) {
				CamNT304Ext.put_ucCrspSpeed_304(c, 3);
			}
			else if (String.Compare(giSpeed[c], "2") == 0) {
				CamNT304Ext.put_ucCrspSpeed_304(c, 2);
			}
			else {
				// This branch catches everything else, including null, empty, "0", "1" and "6".
				// For example, giSpeed[c] = "9" stores rate 1.
				CamNT304Ext.put_ucCrspSpeed_304(c, 1);
			}
			
			// This stores the parsed text, not the clamped rate chosen above. Text that does not
			// parse as an unsigned number, including a negative number, stores the clamped rate;
			// null parses as 0.
			uint speedVal = 0;
			// Example: "7" selects rate 1 above but parses to 7, so giSpeed_304 gets 7 while the
			// rate is 1. "-3" fails to parse, so giSpeed_304 gets the rate 1 read back.
			if (giSpeed[c] != null && !UInt32.TryParse(giSpeed[c], out speedVal)) {
				speedVal = (uint)CamNT304Ext.get_ucCrspSpeed_304(c);
			}
			// The uint-to-int cast is unchecked by default, so a parsed value above 2147483647
			// wraps around. For example, "4294967295" is stored as -1.
			CamNT304Ext.put_giSpeed_304(c, (int)speedVal) ;

			// iFtpServer[c] leaves this method as exactly "0" or "1". The value is taken from the
			// flag read back from CamNT304Ext, not from the text read at the start.
			if (CamNT304Ext.get_sysD304_uhFtpserver(c) == 0) {
				iFtpServer[c] = ("0");
			}
			else {
				iFtpServer[c] = ("1");
			}

			// This runs only when xsaRecControl exists. Otherwise this method leaves the
			// time-regulation value untouched.
			if (xsaRecControl != null) {
				// モデムあり時は、ワンショットにして呼出制御させないようにするため
				CamNT304Ext.put_ucTimeRegulation_304(c, 0);
			}

			// This rebuilds giSpeed[c] from the rate read back, so the array leaves as "1" to "5".
			// Any read-back rate outside 2 to 5 gives "1".
			if (CamNT304Ext.get_ucCrspSpeed_304(c) == 5) {
				giSpeed[c] = ("5");
			}
			else if (CamNT304Ext.get_ucCrspSpeed_304(c) == 4) {
				giSpeed[c] = ("4");
			}
			else if (CamNT304Ext.get_ucCrspSpeed_304(c) == 3) {
				giSpeed[c] = ("3");
			}
			else if (CamNT304Ext.get_ucCrspSpeed_304(c) == 2) {
				giSpeed[c] = ("2");
			}
			else {
				giSpeed[c] = ("1");
			}

			// giSpeed_old[c] is built from the number stored by put_giSpeed_304, not from the
			// rewritten giSpeed[c], so the two arrays can differ. With input "7", giSpeed[c]
			// becomes "1" while giSpeed_old[c] reflects 7.
			giSpeed_old[c] = Convert.ToString(CamNT304Ext.get_giSpeed_304(c));

			#endregion

			// This returns 0 on every path that finishes, and nothing returned by the loads or
			// puts is examined.
			return (0);
		}

		#endregion



		#region コンテキスト変更用CGI制御 NS202
		/// <summary>
		/// NS202用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NS202_prog(int c)
		{
			// mode[c] selects one step: 2 to 8 are download steps, 9 to 20 are upload steps, and 1
			// or any unlisted value does nothing. Each step receives c and a second number of 100,
			// 200 or 300.
			switch (mode[c]) {
				// ダウンロード
				case	 2:		// ping疎通チェック
					// A negative step result only leaves early with the same 0 that break reaches.
					// A step's outcome is never passed up through this method, and the same holds
					// for every dispatcher below.
					if (NS20x_d_wait_ping1(c, 200) < 0) {
						return(0);
					}
					break;
				case	 3:		// cgi_bin/setup_cam/getinfoの読み込み
					if (NS20x_d_cgi_getinfo_read(c, 300) < 0) {
						return(0);
					}
					break;
				case	 4:		// ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0
					if (NS20x_d_GET_setup_network(c, 300) < 0) {
						return(0);
					}
					break;
				case	 5:		// 転送先設定１ /cgi_bin/setup_cam/server0
					if (NS20x_d_cgi_set_server1(c, 100) < 0) {
						return(0);
					}
					break;

				case	 6:
					// FTP download (6) sits between transfer-destination setting 1 (5) and the
					// cam_evr read (7), after getinfo and the network read.
					if (NS20x_d_FTP_download(c, 100) < 0) {
						return(0);
					}
					break;

				case	 7:		// /cgi_bin/setup_cam/cam_evr
					if (NS20x_d_GET_cgi_cam_evr(c, 100) < 0) {
						return(0);
					}
					break;
				case	 8:		// 転送先設定２ /cgi_bin/setup_cam/server1
					if (NS20x_d_cgi_set_server2(c, 100) < 0) {
						return(0);
					}
					break;

				// アップロード
				case	 1:
				// Case 1 shares this empty branch with default even though it sits among the
				// upload cases. Label order inside a switch has no effect on which case matches.
				default:
					break;
				case	 9:		// アップロード時追加 /cgi_bin/setup_cam/image_adjust
					if (NS20x_u_cgi_image_adjust(c, 100) < 0) {
						return(0);
					}
					break;

				case	10:		// アップロード時追加 /cgi_bin/setup_cam/cam_evr
					if (NS20x_u_PUT_cgi_cam_evr1(c, 100) < 0) {
						return(0);
					}
					break;
				case	11:		// アップロード時追加 /cgi_bin/setup_cam/cam_evr
					
					if (NS20x_u_PUT_cgi_cam_evr2(c, 100) < 0) {
						return(0);

					}

					break;

				case	12:
					if (NS20x_u_cgi_initial_res(c, 100) < 0) {
						return(0);
					}
					break;

				case	13:		// Ping疎通チェック2 一定時間待ち
					if (NS20x_u_wait_ping2(c, 200) < 0) {
						return(0);
					}
					break;

				case	14:
					// FTP upload (14) runs between the second ping wait (13) and the third (15),
					// and all three receive 200.
					if (NS20x_u_FTP_upload(c, 200) < 0) {
						return(0);
					}
					break;

				case	15:		// Ping疎通チェック3 一定時間待ち
					if (NS20x_u_wait_ping3(c, 200) < 0) {
						return(0);
					}
					break;

				case	16:		// 転送先設定２ /cgi_bin/setup_cam/server1
					// Upload repeats transfer-destination setting 2, which download does at mode
					// 8, but through a separate u_ method.
					if (NS20x_u_cgi_set_server2(c, 100) < 0) {
						return(0);
					}
					break;

				case	17:		// アップ寄与度及びスカウターモード /cgi_bin/setup_cam/bandwidth
					if (NS20x_u_cgi_set_bandwidth(c, 100) < 0) {
						return(0);
					}
					break;
				case	18:		// ネットワーク設定情報の設定
					if (NS20x_cgi_set_network(c, 100) < 0) {
						return(0);
					}
					break;

				case	19:		// Ping疎通チェック3 一定時間待ち
					if (NS20x_wait_ping3(c, 200) < 0) {
						return(0);
					}
					break;

				case	20:		// CAM_INFの日付をカメラの時刻に設定
					// The time setting is the last upload mode; anything past 20 falls into
					// default and does nothing.
					if (NS20x_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
						return(0);
					}
					break;
			}
			return(0);
		}
		#endregion


	#region 06/07/25  SEPAから取ってきた NT304 のコード

		#region NT304用 gm_ctl_prog

		/// <summary>
		/// NT304用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NT304_prog(int c)
		{
			// This is the same one-step dispatch as NS202_prog, with 2 to 8 for download and 9 to
			// 20 for upload. Upload here has no image_adjust step but adds user registration (14)
			// and SNMP (16), and this method never calls load_upload_data_SEPA_NT304.
			switch(mode[c])
			{
			// ダウンロード
			case	 2:					/* ping疎通チェック */
				if (NT3x4_d_wait_ping1(c, 200) < 0) {
					return(0);
				}
				break;

			case	 3:					/* CGI BIN getinfo read */
				if (NT3x4_d_cgi_getinfo_read(c, 300) < 0) {
					return(0);
				}
				break;

			case	 4:					/* ネットワーク設定情報の取得 */
				if (NT3x4_d_GET_setup_network(c, 300) < 0) {
					return(0);
				}
				break;

			case	 5:					/* 転送先設定１ */
				if (NT3x4_d_cgi_set_server1(c, 100) < 0) {
					return(0);
				}
				break;

			case	 6:
				if (NT3x4_d_FTP_download(c, 100) < 0) {
					return(0);
				}
				break;

			case	 7:					/* ダウンロード時追加 */
				if (NT3x4_d_GET_cgi_cam_evr(c, 100) < 0) {
					return(0);
				}
				break;

			case	 8:					/* 転送先設定２ */
				if (NT3x4_d_cgi_set_server2(c, 100) < 0) {
					return(0);
				}
				break;

			// アップロード
			case	 1:
			default:
				break;
			case	 9:					/* アップロード時追加 */
				if (NT3x4_u_PUT_cgi_cam_evr1(c, 100) < 0) {
					return(0);
				}
				break;

			case	10:					/* アップロード時追加 */
				if (NT3x4_u_PUT_cgi_cam_evr2(c, 100) < 0) {
					return(0);
				}
				break;

			case	11:
				// Here FTP upload (11) comes before initial_res (12), the reverse of the
				// NS202_prog order.
				if (NT3x4_u_FTP_upload(c, 200) < 0) {
					return(0);
				}
				break;

			case	12:
				if (NT3x4_u_cgi_initial_res(c, 100) < 0) {
					return(0);
				}
				break;

			case	13:					/* Ping疎通チェック3 一定時間待ち */
				if (NT3x4_u_wait_ping3(c, 200) < 0) {
					return(0);
				}
				break;

			case	14:					/* 初期化判定用ユーザー登録 */
				if (NT3x4_u_cgi_set_reg_user(c, 100) < 0) {
					return(0);
				}
				break;

			case	15:					/* 転送先設定２ */
				if (NT3x4_u_cgi_set_server2(c, 100) < 0) {
					return(0);
				}
				break;

			case	16:					/* snmp追加 */
				if (NT3x4_cgi_set_snmp(c, 100) < 0) {
					return(0);
				}
				break;

			case	17:					/* 帯域幅制限 */
				if (NT3x4_u_cgi_set_bandwidth(c, 100) < 0) {
					return(0);
				}
				break;

			case	18:					/* ネットワーク設定情報の設定*/
				if (NT3x4_cgi_set_network(c, 100) < 0) {
					return(0);
				}
				break;

			case	19:					/* Ping疎通チェック3 一定時間待ち */
				if (NT3x4_wait_ping3(c, 200) < 0) {
					return(0);
				}
				break;

			case	20:					/* CAM_INFの日付をカメラの時刻に設定 */
				if (NT3x4_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
					return(0);
				}
				break;

			}
			return(0);
		}

		#endregion

	#endregion


		#region NP244

		/// <summary>
		/// NP244用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NP244_prog(int c)
		{
			// Download starts at mode 2 with getinfo, without a first ping step, and runs 2 to 6;
			// upload runs 7 to 13. Every step here receives 300, while the other dispatchers mix
			// 100, 200 and 300.
			switch (mode[c]) {
				//	ダウンロード
				case	 2:		//	getinfo read
					if (NP24x_d_cgi_getinfo_read(c, 300) < 0) {
						return (0);
					}
					break;
				case	 3:		//	ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0
					if (NP24x_d_GET_setup_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	 4:		//	転送先設定１　/cgi_bin/setup_cam/server0
					if (NP24x_d_cgi_set_server1(c, 300) < 0) {
						return (0);
					}
					break;
				case	 5:
					if (NP24x_d_FTP_download(c, 300) < 0) {
						return (0);
					}
					break;
				case	 6:		//	転送先設定２　/cgi_bin/setup_cam/server1
					if (NP24x_d_cgi_set_server2(c, 300) < 0) {
						return (0);
					}
					break;

				//	アップロード
				case	 1:
				default:
					break;
				case	 7:
					// Upload begins directly with the FTP upload at 7, with no EVR or initial_res
					// step before it.
					if (NP24x_u_FTP_upload(c, 300) < 0) {
						return (0);
					}
					break;
				case	 8:		//	Ping疎通チェック3 一定時間待ち
					if (NP24x_u_wait_ping3(c, 300) < 0) {
						return (0);
					}
					break;
				case	 9:		//	転送先設定２　/cgi_bin/setup_cam/server1
					if (NP24x_u_cgi_set_server2(c, 300) < 0) {
						return (0);
					}
					break;
				case	10:		//	アップ版献及びスカウターモード　/cgi_bin/setup_cam/bandwidth
					if (NP24x_u_cgi_set_bandwidth(c, 300) < 0) {
						return (0);
					}
					break;
				case	11:		//	ネットワーク設定情報の設定
					if (NP24x_cgi_set_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	12:		// Ping疎通チェック3 一定時間待ち
					if (NP24x_wait_ping3(c, 300) < 0) {
						return (0);
					}
					break;
				case	13:		// CAM_INFの日付をカメラの時刻に設定
					if (NP24x_cgi_set_time(c, 300) < 0) {		// デフォルト200ms 30s待ち
						return (0);
					}
					break;

			}
			return (0);
		}
		#endregion


	
		#region NP1000A/NP1000AJ

		/// <summary>
		/// NP1000用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NP1000_prog(int c) {
			// Download 2 to 7 adds an SNMP read (4) before the first transfer-destination step,
			// and upload 8 to 15 pairs it with an SNMP write (11). Download uses set_server0 and
			// set_server1, while upload uses set_server2.
			switch (mode[c]) {
				//	ダウンロード
				case	 2:		//	getinfo read
					if (NP10x_cgi_getinfo_read(c, 300) < 0) {
						return (0);
					}
					break;
				case	 3:		//	ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0
					if (NP10x_GET_setup_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	 4:		//	ネットワーク設定情報の取得　/cgi_bin/setup_cam/snmp
					if (NP10x_GET_setup_snmp(c, 300) < 0) {
						return (0);
					}
					break;
				case	 5:		//	転送先設定１　/cgi_bin/setup_cam/server0
					if (NP10x_cgi_set_server0(c, 100) < 0) {
						return (0);
					}
					break;
				case	 6:
					if (NP10x_FTP_download(c, 100) < 0) {
						return (0);
					}
					break;

				case	 7:		//	転送先設定２　/cgi_bin/setup_cam/server1
					if (NP10x_cgi_set_server1(c, 100) < 0) {
						return (0);
					}
					break;

				//	アップロード
				case	 1:
				default:
					break;
				case	 8:
					// Upload begins with the FTP upload at 8, followed by the second ping wait at
					// 9.
					if (NP10x_FTP_upload(c, 200) < 0) {
						return (0);
					}
					break;
				case	 9:		//	Ping疎通チェック2 一定時間待ち
					if (NP10x_wait_ping2(c, 200) < 0) {
						return (0);
					}
					break;
				case	10:		//	転送先設定２　/cgi_bin/setup_cam/server1
					if (NP10x_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;
				case	11:		//	NP1000追加 /cgi_bin/setup_cam/snmp
					if (NP10x_cgi_set_snmp(c, 100) < 0) {
						return (0);
					}
					break;
				case	12:		//	アップ献度及びスカウターモード　/cgi_bin/setup_cam/bandwidth
					if (NP10x_cgi_set_bandwidth(c, 100) < 0) {
						return (0);
					}
					break;
				case	13:		//	ネットワーク設定情報の設定
					if (NP10x_cgi_set_network(c, 100) < 0) {
						return (0);
					}
					break;

				case	14:		// Ping疎通チェック3 一定時間待ち
					if (NP10x_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	15:		// CAM_INFの日付をカメラの時刻に設定
					if (NP10x_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
						return (0);
					}
					break;

			}
			return (0);
		}

		#endregion

	



		/// <summary>
		/// NF28x用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NF284_prog(int c)
		{
			// This has the same layout as NP244_prog: download 2 to 6 without a ping step and
			// upload 7 to 13. The second arguments here vary between 300, 100 and 200 by step.
			switch (mode[c]) {
				/**	ダウンロード	*/
				case	 2:	/** getinfo read */
					if (NF28x_d_cgi_getinfo_read(c, 300) < 0) {
						return (0);
					}
					break;
				case	 3:	/** ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0 */
					if (NF28x_d_GET_setup_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	 4:	/** 転送先設定１　/cgi_bin/setup_cam/server0 */
					if (NF28x_d_cgi_set_server1(c, 100) < 0) {
						return (0);
					}
					break;
				case	 5:
					if (NF28x_d_FTP_download(c, 100) < 0) {
						return (0);
					}
					break;
				case	 6:	/** 転送先設定２　/cgi_bin/setup_cam/server1 */
					if (NF28x_d_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;

				/**	アップロード 	*/
				case	 1:
				default:
					break;
				case	 7:
					if (NF28x_u_FTP_upload(c, 200) < 0) {
						return (0);
					}
					break;
				case	 8:	/** Ping疎通チェック3 一定時間待ち */
					if (NF28x_u_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	 9:	/** 転送先設定２　/cgi_bin/setup_cam/server1 */
					if (NF28x_u_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;
				case	10:	/** アップ献度及びスカウターモード　/cgi_bin/setup_cam/bandwidth */
					if (NF28x_u_cgi_set_bandwidth(c, 100) < 0) {
						return (0);
					}
					break;
				case	11:	/** ネットワーク設定情報の設定 */
					if (NF28x_cgi_set_network(c, 100) < 0) {
						return (0);
					}
					break;
				case	12:	/** Ping疎通チェック3 一定時間待ち */
					if (NF28x_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	13:	/** CAM_INFの日付をカメラの時刻に設定 */
					if (NF28x_cgi_set_time(c, 200) < 0) {		// デフォルト200ms 30s待ち
						return (0);
					}
					break;

			}
			return (0);
		}




		/// <summary>
		/// NF302用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NF302_prog(int c)
		{
			// Download 2 to 8 starts with a ping check. Upload 9 to 19 runs the cam_evr write,
			// initial_res, the second ping wait and the camera ID display before the FTP upload at
			// 13.
			switch (mode[c]) {
				/**	ダウンロード	*/
				case	 2:	/** ping疎通チェック */
					if (NF30x_d_wait_ping1(c, 200) < 0) {
						return (0);
					}
					break;
				case	 3:	/** CGI BIN getinfo read */
					if (NF30x_d_cgi_getinfo_read(c, 300) < 0) {
						return (0);
					}
					break;
				case	 4:	/** ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0 */
					if (NF30x_d_GET_setup_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	 5:	/** 転送先設定１　/cgi_bin/setup_cam/server0 */
					if (NF30x_d_cgi_set_server1(c, 100) < 0) {
						return (0);
					}
					break;
				case	 6:
					if (NF30x_d_FTP_download(c, 100) < 0) {
						return (0);
					}
					break;
				case	 7:	/** ダウンロード時追加 /cgi_bin/setup_cam/cam_evr */
					if (NF30x_d_GET_cgi_cam_evr(c, 100) < 0) {
						return (0);
					}
					break;
				case	 8:	/** 転送先設定２　/cgi_bin/setup_cam/server1 */
					if (NF30x_d_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;

				/**	アップロード 	*/
				case	 1:
				default:
					break;
				case	 9:	/** アップロード時追加 /cgi_bin/setup_cam/cam_evr */
					if (NF30x_u_PUT_cgi_cam_evr1(c, 100) < 0) {
						return (0);
					}
					break;
				case	10:	/** 初期化NGリスト　/cgi_bin/setup_cam/initial_res */
					if (NF30x_u_cgi_initial_res(c, 100) < 0) {
						return (0);
					}
					break;
				case	11:	/** Ping疎通チェック2 一定時間待ち */
					if (NF30x_u_wait_ping2(c, 200) < 0) {
						return (0);
					}
					break;
				case	12:	/** カメラID表示 /cgi_bin/setup_cam/display */
					// The camera ID display (12) is only found in this dispatcher and runs after
					// the second ping wait (11).
					if (NF30x_u_cgi_camid_display(c, 100) < 0) {
						return (0);
					}
					break;
				case	13:
					if (NF30x_u_FTP_upload(c, 200) < 0) {
						return (0);
					}
					break;
				case	14:	/** Ping疎通チェック3 一定時間待ち */
					if (NF30x_u_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	15:	/** 転送先設定２　/cgi_bin/setup_cam/server1 */
					if (NF30x_u_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;
				case	16:	/** アップ献度及びスカウターモード　/cgi_bin/setup_cam/bandwidth */
					if (NF30x_u_cgi_set_bandwidth(c, 100) < 0) {
						return (0);
					}
					break;
				case	17:	/** ネットワーク設定情報の設定*/
					if (NF30x_cgi_set_network(c, 100) < 0) {
						return (0);
					}
					break;
				case	18:	/** Ping疎通チェック3 一定時間待ち */
					if (NF30x_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	19:	/** CAM_INFの日付をカメラの時刻に設定 */
					if (NF30x_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
						return (0);
					}
					break;

			}
			return (0);
		}


		/// <summary>
		/// NP502用 gm_ctl_prog
		/// </summary>
		/// <param name="c">カメラ番号</param>
		/// <returns></returns>
		private int NP502_prog(int c) {
			// This is the longest sequence. Download 2 to 9 adds a setdata read (7) before the
			// cam_evr read. Upload 10 to 25 runs basic, image_adjust, privacymode, back_focus,
			// vmdarea and cam_evr before initial_res, and the FTP upload comes at 18.
			switch (mode[c]) {
				/**	ダウンロード	*/
				case	 2:	/** Ping疎通チェック */
					if (NP50x_d_wait_ping1(c, 200) < 0) {
						return (0);
					}
					break;
				case	 3:	/** CGI BIN getinfo read */
					if (NP50x_d_cgi_getinfo_read(c, 300) < 0) {
						return (0);
					}
					break;
				case	 4:	/** ネットワーク設定情報の取得 */
					if (NP50x_d_GET_setup_network(c, 300) < 0) {
						return (0);
					}
					break;
				case	 5:	/** 転送先設定１ */
					if (NP50x_d_cgi_set_server1(c, 100) < 0) {
						return (0);
					}
					break;
				case	 6:
					if (NP50x_d_FTP_download(c, 100) < 0) {
						return (0);
					}
					break;
				case	 7:
					// Of the download steps here, only this setdata read (7) is absent from the
					// other models' download sequences.
					if (NP50x_d_GET_setdata(c, 300) < 0) {
						return (0);
					}
					break;
				case	 8:	/** ダウンロード時追加 */
					if (NP50x_d_GET_cgi_cam_evr(c, 100) < 0) {
						return (0);
					}
					break;
				case	 9:	/** 転送先設定２ */
					if (NP50x_d_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;

				/**	アップロード	*/
				case	 1:
				default:
					break;
				case	10:
					if (NP50x_u_cgi_set_basic(c, 100) < 0) {
						return (0);
					}
					break;
				case	11:	/** アップロード時追加 /cgi_bin/setup_cam/image_adjust */
					if (NP50x_u_cgi_image_adjust(c, 100) < 0) {
						return (0);
					}
					break;
				case	12:	/** アップロード時追加 /cgi_bin/setup_cam/privacymode */
					if (NP50x_u_cgi_privacymode(c, 100) < 0) {
						return (0);
					}
					break;

				case	13:	/** アップロード時追加 /cgi_bin/setup_cam/back_focus */
					if (NP50x_u_cgi_back_focus(c, 100) < 0) {
						return (0);
					}
					break;
				case	14:	/** アップロード時追加 /cgi_bin/setup_cam/vmdarea3 */
					if (NP50x_u_cgi_set_vmdarea(c, 100) < 0) {
						return (0);
					}
					break;
				case	15:	/** アップロード時追加 /cgi_bin/setup_cam/cam_evr */
					if (NP50x_u_PUT_cgi_cam_evr1(c, 100) < 0) {
						return (0);
					}
					break;

				case	16:	/** アップロード時追加 /cgi_bin/setup_cam/initial_res */
					if (NP50x_u_cgi_initial_res(c, 100) < 0) {
						return (0);
					}
					break;
				case	17:	/** Ping疎通チェック2 一定時間待ち */
					if (NP50x_u_wait_ping2(c, 200) < 0) {
						return (0);
					}
					break;
				case	18:
					if (NP50x_u_FTP_upload(c, 200) < 0) {
						return (0);
					}
					break;
				case	19:	/** Ping疎通チェック3 一定時間待ち */
					if (NP50x_u_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	20:	/** 転送先設定２ */
					if (NP50x_u_cgi_set_server2(c, 100) < 0) {
						return (0);
					}
					break;
				case	21:	/** アップ寄与度及びスカウターモード */
					if (NP50x_u_cgi_set_bandwidth(c, 100) < 0) {
						return (0);
					}
					break;
				case	22:	/**　/cgi_bin/setup_cam/xml_alm */
					// The xml_alm step (22) is only found in this dispatcher and runs between
					// bandwidth (21) and the network setting (23).
					if (NP50x_u_cgi_xml_alm(c, 100) < 0) {
						return (0);
					}
					break;
				case	23:	/** ネットワーク設定情報の設定*/
					if (NP50x_cgi_set_network(c, 100) < 0) {
						return (0);
					}
					break;
				case	24:	/** Ping疎通チェック3 一定時間待ち */
					if (NP50x_wait_ping3(c, 200) < 0) {
						return (0);
					}
					break;
				case	25:	/** CAM_INFの日付をカメラの時刻に設定 */
					if (NP50x_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
						return (0);
					}
					break;

			}
			return (0);
		}



		/// <summary>
		/// NS95x gm_ctl_prog
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private int NS950_prog(int c) {
			// This mirrors NS202_prog for download 2 to 8. Upload runs 9 to 19 with no second
			// cam_evr write, so initial_res is at 11, the second ping at 12 and the FTP upload at
			// 13.
			switch (mode[c]) {
				/**	ダウンロード	*/
				case	 2:		// ping疎通チェック
					if (NS95x_d_wait_ping1(c, 200) < 0) {
						return(0);
					}
					break;
				case	 3:		// cgi_bin/setup_cam/getinfoの読み込み
					if (NS95x_d_cgi_getinfo_read(c, 300) < 0) {
						return(0);
					}
					break;
				case	 4:		// ネットワーク設定情報の取得　/cgi_bin/setup_cam/network0
					if (NS95x_d_GET_setup_network(c, 300) < 0) {
						return(0);
					}
					break;
				case	 5:		// 転送先設定１ /cgi_bin/setup_cam/server0
					if (NS95x_d_cgi_set_server1(c, 100) < 0) {
						return(0);
					}
					break;

				case	 6:
					if (NS95x_d_FTP_download(c, 100) < 0) {
						return(0);
					}
					break;

				case	 7:		// /cgi_bin/setup_cam/cam_evr
					if (NS95x_d_GET_cgi_cam_evr(c, 100) < 0) {
						return(0);
					}
					break;
				case	 8:		// 転送先設定２ /cgi_bin/setup_cam/server1
					if (NS95x_d_cgi_set_server2(c, 100) < 0) {
						return(0);
					}
					break;

				/**	アップロード	*/
				case	 1:
				default:
					break;
				case	 9:		// アップロード時追加 /cgi_bin/setup_cam/image_adjust
					if (NS95x_u_cgi_image_adjust(c, 100) < 0) {
						return(0);
					}
					break;

				case	10:		// アップロード時追加 /cgi_bin/setup_cam/cam_evr
					if (NS95x_u_PUT_cgi_cam_evr1(c, 100) < 0) {
						return(0);
					}
					break;

				case	11:
					if (NS95x_u_cgi_initial_res(c, 100) < 0) {
						return(0);
					}
					break;

				case	12:		// Ping疎通チェック2 一定時間待ち
					if (NS95x_u_wait_ping2(c, 200) < 0) {
						return(0);
					}
					break;

				case	13:
					if (NS95x_u_FTP_upload(c, 200) < 0) {
						return(0);
					}
					break;

				case	14:		// Ping疎通チェック3 一定時間待ち
					if (NS95x_u_wait_ping3(c, 200) < 0) {
						return(0);
					}
					break;

				case	15:		// 転送先設定２ /cgi_bin/setup_cam/server1
					if (NS95x_u_cgi_set_server2(c, 100) < 0) {
						return(0);
					}
					break;

				case	16:		// アップ寄与度及びスカウターモード /cgi_bin/setup_cam/bandwidth
					if (NS95x_u_cgi_set_bandwidth(c, 100) < 0) {
						return(0);
					}
					break;

				case	17:		// ネットワーク設定情報の設定
					if (NS95x_cgi_set_network(c, 100) < 0) {
						return(0);
					}
					break;

				case	18:		// Ping疎通チェック3 一定時間待ち
					if (NS95x_wait_ping3(c, 200) < 0) {
						return(0);
					}
					break;

				case	19:		// CAM_INFの日付をカメラの時刻に設定
					if (NS95x_cgi_set_time(c, 200) < 0) {	// デフォルト200ms 30s待ち
						return(0);
					}
					break;


			}

			// This returns 0 for every mode, like the other dispatchers.
			return(0);
		}

		#region cgi_bin_setdata

		/// <summary>
		/// cgi_bin_setdata get
		/// </summary>
		/// <param name="ss"></param>
		/// <param name="c"></param>
		/// <returns></returns>
		private int get_rx_setdata_502(string ss, int c) {
			// string.Copy yields a separate string instance with the same text. A null ss throws
			// ArgumentNullException before cgi_bin_setdata[c] is assigned.
			cgi_bin_setdata[c] = string.Copy(ss);
			// This always returns 1, unlike the dispatchers above, which always return 0.
			return(1);
		}

		#endregion

	}
}
