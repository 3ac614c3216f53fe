/*
 * Runs the camera transfer sequences for NF28x and NP10x cameras as step functions, each handling
 * one camera slot c. Each function is called repeatedly, reads stepModes[c], and branches on it:
 * step 0 starts a request, step 1 polls the transfer object's CheckExe result, and step 2 waits
 * for timeout_timer[c] to reach zero. Moves between functions and steps go through ChangeModeNo,
 * or through direct writes to mode[c] and stepModes[c]. Failures store a MakeDllRetCode value in
 * SaCamStdafx2.ether_cam[c].error and move to mode -1. The per-camera arrays retry, timeout_timer,
 * rx_timer, timer_pause and mode are shared by every step function here.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public partial class UpDownLoadExe : IDisposable
    {
		/////////////////////////////////////////////////////////////////////////////
		//NF28X用
		int NF28x_cgi_set_time(int c, int timeout)
		{
			int exe;
			// Read up front because step 1 reads it again before use; steps 0 and 2 never touch
			// it.
			http_POST_x tpost = tEthe_http_POST_x[c];
			int s_mode = stepModes[c];

			// Step 0 sends nothing and does no NTP comparison. It clears retry and finishes with
			// mode -1 at once, so steps 1 and 2 only run if something else sets this step.
			if (s_mode==0)
			{ 		/* 準備 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */

				/* NtpServerが指定されていないので。サーバー時刻とのチェックはせずに成功終了 */
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
				retry[c] = 0;
				ChangeModeNo(c, -1, 0);


				return 0;
			}
			if (s_mode==1)
			{ 		/* ６００秒通信無しのタイムアウト待ち */
				tpost = tEthe_http_POST_x[c];
				exe = tpost.CheckExe();
				if (exe == 0)
				{	//処理中
					// A CheckEnd result of 9000 while CheckExe still reports 0 takes the retry
					// path. Any other CheckEnd value just rearms timeout_timer to 2 further down
					// and waits.
					if (tpost.CheckEnd()==9000)
					{	//通信が終わったらタイムアウトエラー
						// Waits until timeout_timer has counted to zero before deciding to resend
						// or fail.
						if (timeout_timer[c] != 0) return 0;

						// retry starts at 0 and goes up once per resend, so 11 resends happen
						// (retry 0 through 10) before the check with retry at 11 fails. This retry
						// counter is shared with the timeout branch below, which fails only above
						// 20.
						if (retry[c] > 10)
						{	//リトライ10回でエラー終了
							SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time リトライ１０回でエラー終了");
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, 5003);
							Stop_Thrd(c);	/* null_send_Timer関数を止める */
							ChangeModeNo(c, -1, 0);
							return 0;
						}

						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time リトライ");
						retry[c]++;
						timeout_timer[c] = 8;	//ダメだった時に再送までの待ち時間
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						// Moves to mode 13, step 2, where the wait set just above must expire
						// before a resend.
						ChangeModeNo(c, 13,2);
						return 0;
					}
					timeout_timer[c] = 2;	/* 通信が終わっていないならば、暫くしたらチェック */
				}
				else if (exe == 1)
				{	//正常に受信有り
					String ss = "a";
					ss = String.Copy(tpost.ssAckData());

					// The body is searched for the text "403 Forbidden" rather than the HTTP
					// status being checked. A match ends with an error code built from
					// CheckHttpState.
					int ss_IndexOf = ss.IndexOf("403 Forbidden",0);
					if (ss_IndexOf >= 0)
					{
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time 403 Forbidden");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, tEthe_http_POST_x[c].CheckHttpState());
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);

						return 0;
					}

					retry[c] = 0;
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);

					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause) { timer_pause[c] = true; }/* 通信中なので、通信終了までタイマー一旦静止 */
				else
				{	//タイムアウト（受信不可能）
					// Resends are counted in the same retry[c] as the CheckEnd path. Together with
					// the check above, the 21st consecutive failure (retry already 21) gives up.
					if (retry[c] > 20)
					{
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time 通信中の何らかのエラーで異常終了");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, tEthe_http_POST_x[c].CheckHttpState());
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time 通信中の何らかのエラーで再送");
					retry[c]++;
					timeout_timer[c] = 2;	//ダメだった時に再送までの待ち時間
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, 13,2);
					return 0;
				}
			}
			else if (s_mode==2)
			{ 		/* ダメだったので、しばらく待つ */
				// Once the wait ends, the step goes back to 0 of mode 13 so a new request can
				// start.
				if (timeout_timer[c] == 0)
				{
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > NF28x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
					ChangeModeNo(c, 13,0);
					return 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// When xUpDnMode is not 1, returns true without checking. Otherwise it does a linear scan
		/// for the first NF284_VERSION_TBL entry that occurs anywhere in camVersion[c] as a
		/// substring. It returns false only if no entry matches. An empty table therefore gives
		/// false when xUpDnMode is 1.
		/// </summary>
		bool NF28xVersionCheck(int c)
		{
			int z;
			if (xUpDnMode != 1) return true;
			z=0;
			while (z < SaCamStdafx2.NF284_VERSION_TBL.Length)
			{
				int ss_IndexOf = SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NF284_VERSION_TBL[z]);
				if (ss_IndexOf >= 0) break;
				z++;                
			}
			// z reaches the table length only when the loop ran to the end without a break, which
			// means there was no match.
			if (z >= SaCamStdafx2.NF284_VERSION_TBL.Length) return false;
			return true;
		}
		/////////////////////////////////////////////////////////////////////////////


		/////////////////////////////////////////////////////////////////////////////
		//NP10X関係
		public static int NP10x_start_ready(int c, int timeout)
		{
			// Always returns 0 and does nothing with c or timeout.
			return 0;
		}

		/// <summary>
		/// Fetches the camera info text, checks the model and version, and stores the camera type
		/// and MAC. It then hands over to START_CgiGetInfo_OK1. Every failure ends in mode -1 with
		/// a 7002-based error.
		/// </summary>
		int NP10x_cgi_getinfo_read(int c, int timeout)
		{
			int ss_IndexOf, ss_LastIndexOf;
			String ss, ss2;
			int i, s_mode;
			http_GET_xx tget;

			s_mode = stepModes[c];
			if (s_mode==0)
			{ 		/* 開始 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */

				//カメラinfo情報ダウンロード開始？
				if (start_DownloadCAMINF(c)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1");
				ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo, 1);	/* モードセット */
				// Shifting left by one doubles the timeout: 30 becomes 60. The timer is armed only
				// on the first attempt. A resend from the soft-timeout path keeps the zero left by
				// that path, because retry is nonzero by then.
				if (retry[c] == 0) timeout_timer[c]= timeout <<1;	/* タイマーセット */
				// rx_timer restarts from zero on each send, and step 1 compares it with 606.
				rx_timer[c] = 0;

				if (tEthe_http_GET_xx[c].CheckExe() != (int)SaCamStdafx2.eCamStart.E_START_Pause) start_1st[c] = true;	/* pause時にスタートしたら打ち切る */

				return 0;
			}
			else if (s_mode==1)
			{ 		/* 実際のカメラiniの受信処理 */
				if (tEthe_http_GET_xx[c].CheckExe() != (int)SaCamStdafx2.eCamStart.E_START_Pause) start_1st[c] = true;	/* pause時にスタートしたら打ち切る */

				http_GET_xx tget2 = tEthe_http_GET_xx[c];
				tget = tget2;
				int exe = tget.CheckExe();
				if (exe == 0)
				{	//処理中
					// Only after rx_timer reaches 606 does step 1 decide whether to resend or
					// fail. Below that value it simply keeps polling.
					if (rx_timer[c] >= 606)
					{	//カメラの受信処理時間を600秒以上に設定している。
						//暫く待ってもこの状態なら異常とする。
						if (timeout_timer[c] == 0)
						{	//ソフトタイムアウトエラー
							SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1" + "  NP10x エラー NP10x_cgi_getinfo_read ①");
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5003);
							Stop_Thrd(c);	/* null_send_Timer関数を止める */
							ChangeModeNo(c, -1, 0);
							return 0;
						}
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1" + " ソフトタイムアウトエラー時の再送");
						retry[c] ++;
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo, 2);
						timeout_timer[c] = 0;	/* 2020-03-01 カメラが40秒程度停止してしまうので。 */
						return 0;
					}
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//処理が終わった
					ss = String.Copy(tget.ssAckData());

					/* カメラ型式の判定 */
					int e = SaCamStdafx2.get_CAM_ETHE_VER(c,ss, SaCamStdafx2.get_ModelNo(c));

					versionChecked[c] = NP10xVersionCheck(c);//バージョンチェック結果

					/* アップロード中にエラー */
					if (e == 0 && st_mode != (int)SaCamStdafx2.eCamStart.START_Normal && xUpDnMode == (int)SaCamStdafx2.eCamStart.START_UpDown && versionChecked[c] == false && CheckDatFile(c) == false)
					{
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5041);	/* 対応外カメラ */
						ChangeModeNo(c, -1, 0);
						return 0;
					}

					// The save file name is derived from the raw response before any of the
					// version rejections below. So it is set even when the function then ends in
					// error.
					sSaveFileName[c] = SetInfoFileName(c, ss);

					Stop_Thrd(c);	/* null_send_Timer関数を止める */

					if (e == 1)
					{	//そんなに前のバージョンではない
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5010);	/* 古いバージョン */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					else if (e == 2)
					{	//対応外
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);	/* 通信不良 */
						ChangeModeNo(c, -1, 0);
						return 0;
					}

					// Takes the text from just after "NAME=" up to the next CRLF. For
					// "NAME=ABC\r\n", the start is the index after the five characters "NAME=",
					// and the substring is "ABC". A missing key, a missing CRLF or an empty value
					// all end with the 5009 error.
					ss_IndexOf = ss.IndexOf("NAME=", 0);
					if (ss_IndexOf >= 0) ss_IndexOf += 5;
					ss_LastIndexOf = (ss_IndexOf >= 0) ? ss.IndexOf("\r\n", ss_IndexOf) : -1;
					if (ss_IndexOf >= 0 && ss_LastIndexOf >= 0 && ss_IndexOf < ss_LastIndexOf)
					{
						SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c],ss.Substring(ss_IndexOf,(ss_LastIndexOf)-(ss_IndexOf)),50);

						ss2 = SaCamStdafx2.get_Item_ss2(ss, "MAC=");
						// A null result from the MAC lookup means the field was not found in the
						// response, and the step ends in error.
						if (ss2 == null)
						{
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);	/* 通信不良 */
							ChangeModeNo(c, -1, 0);
							return 0;
						}

						byte[] temp100cc;
						temp100cc = new byte[6];

						// Pulls six fields out of the MAC text with get_Item_ss3, using the
						// separator argument " -". Each field is parsed as hexadecimal, so "0A"
						// becomes 10. Convert.ToByte throws FormatException on non-hex text and
						// OverflowException above FF, and nothing here catches either.
						for (i=0; i<6; i++)
						{
							ss = SaCamStdafx2.get_Item_ss3(ss2, i+1, " -");
							temp100cc[i]= System.Convert.ToByte(ss,16);
						}
						CamNP1000Ext.put_Z_MAC_100(c, temp100cc);

						// Compares the current and new camera info and keeps the result in
						// verup_before[c] for later steps. Every case of the switch, including
						// default, moves to START_CgiGetInfo_OK1 step 0.
						verup_before[c] = SaCamStdafx2.cmp_CAM_inf(SaCamStdafx2.now_cam_inf[c], SaCamStdafx2.new_cam_inf[c]);
						switch (verup_before[c])
						{
							case (int)SaCamStdafx2.eCamStart.VER_SAME:		// 0:同じバージョン
							case (int)SaCamStdafx2.eCamStart.NEW_CAMINF_UP:	//5:こっちの情報が新しいので設定ファイルの上書き
                                ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo_OK1, 0);
								break;
							case (int)SaCamStdafx2.eCamStart.CAMTYPE_CNG:	//3:カメラ機種変更
                                ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo_OK1, 0);
								break;
							case (int)SaCamStdafx2.eCamStart.NEW_VERSION_UP:	// 4:←バージョンアップ
                                ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo_OK1, 0);
								break;
							default:
								ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo_OK1, 0);
								break;
						}
						return 0;
					}
					else
					{
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, 5009);	/* 通信不良 */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_HttpSendRequestEx)
				{	/* 通信エラー */
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause)
				{	/* 通信中なので、通信終了までタイマー一旦静止 */
					timer_pause[c] = true;
				}
				else
				{
                    // A 403 status ends with a 7002 code carrying that status. Any other unknown
                    // CheckExe result falls through to the generic communication error below.
                    if (tget.CheckHttpState() == (int)System.Net.HttpStatusCode.Forbidden)
                    {                       
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tget.CheckHttpState());//ユーザー認証失敗エラー
						ChangeModeNo(c, -1, 0);
						return 0;
                    }

					//E_START_HttpSendRequestEx 失敗
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /cgi-bin/getinfo?FILE=1" + "  NP10x エラー NP10x_cgi_getinfo_read ②");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7002, tEthe_http_GET_xx[c].CheckHttpState());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}
			else if (s_mode==2)
			{ 		/* タイムアウトまち */
				// Step 2 is reached from the soft-timeout resend, which leaves timeout_timer at 0.
				// So this usually restarts step 0 on the next call.
				if (timeout_timer[c] == 0)
				{
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_CgiGetInfo, 0);		/* モードセット */
				}
			}
			return 0;
		}

		/// <summary>
		/// Fetches the network setup page and parses it with get_rx_network. In non-normal start
		/// modes it also pushes the speed setting. On success it moves to START_GetSetupNetwork_OK.
		/// </summary>
		int NP10x_GET_setup_network(int c, int timeout)
		{
			int exe;
			http_GET_xx tget;
			int s_mode = stepModes[c];
			if (s_mode==0)
			{ 		/* 準備 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */

				if (start_setup_network(c)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html");
				ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_GetSetupNetwork,1);
				timeout_timer[c]= timeout <<1;
				return 0;
			}
			else if (s_mode==1)
			{ 		/* 処理中 */
				tget = tEthe_http_GET_xx[c];
				exe = tget.CheckExe();
				if (exe == 0)
				{	//処理中
					// Here a zero timer while CheckExe still reports 0 is a hard failure, with no
					// retry.
					if (timeout_timer[c] == 0)
					{	/* 続かないので、タイムアウトエラー */
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP10x エラー NP10x_GET_setup_network タイムアウト if(timeout_timer[c] == 0)");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5003);
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//正常に受信有り
					String ss = "a";
					ss = String.Copy(tget.ssAckData());

					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html 正常に受信有り");

					// A result of 0 from get_rx_network is treated as a bad response. Any other
					// value continues.
					if (get_rx_network(ss, c)==0)
					{
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, 5009);	/* 通信不良 */
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					if (st_mode != (int)SaCamStdafx2.eCamStart.START_Normal)/*通常時はハンドルが用意されてないのでエラーになる*/
					{
						uint speed;
						// If giSpeed[c] does not parse, TryParse leaves speed at 0, and 0 is what
						// gets stored.
						UInt32.TryParse(giSpeed[c], out speed);
						CamNP1000Ext.put_Z_giSpeed_100(c,(int)speed);	/* 設定値 Zone0 の時だけ本当は必要 */
					}
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_GetSetupNetwork_OK,0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_HttpSendRequestEx)
				{	/* 通信エラー */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP10x エラー NP10x_GET_setup_network (int)SaCamStdafx2::eCamStart::E_START_HttpSendRequestEx");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause)
				{	/* 通信中なので、通信終了までタイマー一旦静止 */
					timer_pause[c] = true;
				}
                else
                {
					// Unauthorized and every other unknown result end the same way, with a 7003
					// code carrying the HTTP status. Only the log text differs.
					if (tget.CheckHttpState() == (int)System.Net.HttpStatusCode.Unauthorized)
					{	/* 通信エラー */
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP10x エラー NP10x_GET_setup_network Unauthorized");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					else
					{
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP GET /admin/setup_network.html  NP10x エラー NP10x_GET_setup_network 通信中の何らかのエラー");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7003, tEthe_http_GET_xx[c].CheckHttpState());
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Posts "ftpserver=1" when iFtpServer[c] contains a "0" character, then moves to
		/// START_SetFtpServer_OK. If there is no "0", it jumps straight to START_FTP_Load step 0
		/// without posting.
		/// </summary>
		int NP10x_cgi_set_server0(int c, int timeout)
		{
			int exe;
			http_POST_x tpost;
			int s_mode = stepModes[c];
			String ss = "";
			if (s_mode==0)
			{ 		/* 準備 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */
				// The check finds the character "0" anywhere in the value. For example, "0" leads
				// to a post, while "1" skips it.
				if (iFtpServer[c].IndexOf("0",0) < 0)
				{
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");
					// Writes mode and stepModes directly instead of calling ChangeModeNo, so the
					// FTP load step starts on the next call.
					mode[c]= (int)SaCamStdafx2.eCamStart.START_FTP_Load;
					stepModes[c]= 0;
					return 0;
				}
				ss = "ftpserver=1";
				if (start_http_POST_set_server(c,ss)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ss);
				ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_SetFtpServer,1);
				timeout_timer[c]= timeout <<1;
				return 0;
			}
			else if (s_mode==1)
			{ 		/* 処理中 */
				tpost = tEthe_http_POST_x[c];
				exe = tpost.CheckExe();
				if (exe == 0)
				{	//処理中
					// While the POST is unfinished, the timer is rearmed to double the timeout on
					// every poll. When CheckEnd reports 9000, rearming stops and the error follows
					// once the timer reaches zero.
					if (tpost.CheckEnd()==9000)
					{
						if (timeout_timer[c] != 0) return 0;
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ①");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, 5003);
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					timeout_timer[c]= timeout <<1;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//POST成功
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_SetFtpServer_OK,0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause) { timer_pause[c] = true; }/* 通信中なので、通信終了までタイマー一旦静止 */
				else
				{ 	/* 通信エラー */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server ②");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7005, tEthe_http_POST_x[c].CheckHttpState());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// Downloads the camera's configuration file over FTP, or skips the download when a .dat
		/// file is in use. Timeouts and FTP errors go to START_RetryNP rather than ending with mode
		/// -1.
		/// </summary>
		int NP10x_FTP_download(int c, int timeout)
		{
			int exe;
			int s_mode = stepModes[c];
			if (s_mode==0)
			{ 		/* 準備 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */
				// When CheckDatFile is true, CopyDatToFTPname sets up the upload name. Control
				// then jumps straight to START_FTP_UP step 0 without downloading.
				if (CheckDatFile(c))
				{
					//★★★2011-12-15 一括アップ＆ファイルが*.datの場合に限りFTPアップファイル名を合わせます
					CopyDatToFTPname(c);
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なので、FTPアップにいきなりジャンプ");
					mode[c]= (int)SaCamStdafx2.eCamStart.START_FTP_UP;
					stepModes[c]= 0;
					return 0;
				}
				if (start_ftp_Down(c)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"system.cfg\"");
				ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_FTP_Load,1);
				timeout_timer[c]= timeout <<1;
				return 0;
			}
			else if (s_mode==1)
			{ 		/* 処理中 */
				exe = tEthe_ftp_Up_Down[c].CheckExe();
				if (exe == 0)
				{	//処理中
					if (timeout_timer[c] == 0)
					{	/* 続かないので、タイムアウトエラー */
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP10xsetup.dat\" ① タイムアウトエラー if(timeout_timer[c] == 0)");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5003);
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP, 0);
						return 0;
					}
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//正常に受信有り
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
				
					// A normal start with START_UpDown goes on to START_RetryNP, and any other
					// normal start ends with mode -1. Non-normal starts load the upload data and
					// continue to the FTP upload.
					if (st_mode == (int)SaCamStdafx2.eCamStart.START_Normal)
					{
						if (xUpDnMode == (int)SaCamStdafx2.eCamStart.START_UpDown)	/* エリア更新 */
						{
							ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP, 0);
						}
						else ChangeModeNo(c, -1, 0);
					}
					else
					{
						// A negative return from load_upload_data_SEPA ends with the 5007 error,
						// and no upload is attempted.
						if (load_upload_data_SEPA(c) < 0)
						{
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, 5007);	/* ファイルオープン エラー */
							ChangeModeNo(c, -1, 0);
							return 0;
						}
						ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_FTP_UP,0);
					}
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_InternetConnect)
				{	/* 通信不良 */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP10xsetup.dat\" エラー (int)SaCamStdafx2::eCamStart::E_START_InternetConnect");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP,0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause) { timer_pause[c] = true; }/* 通信中なので、通信終了までタイマー一旦静止 */
				else
				{	/* 通信エラー */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP GET \"NP10xsetup.dat\" 通信中の何らかのエラー");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7000, tEthe_ftp_Up_Down[c].CheckStatusCode());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP,0);
					return 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// This is the counterpart of NP10x_cgi_set_server0. It posts "ftpserver=" followed by
		/// iFtpServer[c] unchanged, and only when that value contains "0", which is the same
		/// condition that made set_server0 post "ftpserver=1". Success, skip and errors all end
		/// with mode -1.
		/// </summary>
		int NP10x_cgi_set_server1(int c, int timeout)
		{
			int exe;
			http_POST_x tpost;
			int s_mode = stepModes[c];
			String ss = "";
			if (s_mode==0)
			{ 		/* 準備 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */
				if (iFtpServer[c].IndexOf("0",0) < 0)
				{
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server カメラのFTPが許可の時は必要無いのでパス");
					ChangeModeNo(c,-1,0);
					return 0;
				}
				// With iFtpServer[c] equal to "0", the body sent is "ftpserver=0".
				ss = "ftpserver=" + iFtpServer[c];
				if (start_http_POST_set_server(c,ss)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server?" + ss);
				ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_SetFtpServer1,1);
				timeout_timer[c]= timeout <<1;
				return 0;
			}
			else if (s_mode==1)
			{ 		/* 処理中 */
				tpost = tEthe_http_POST_x[c];
				exe = tpost.CheckExe();
				if (exe == 0)
				{	//処理中
					if (tpost.CheckEnd()==9000)
					{
						if (timeout_timer[c] != 0) return 0;
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server タイムアウト if(timeout_timer[c] == 0)");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, 5003);
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					timeout_timer[c]= timeout <<1;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//POST成功
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c,-1,0);
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause) { timer_pause[c] = true; }/* 通信中なので、通信終了までタイマー一旦静止 */
				else
				{ 	/* 通信エラー */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > HTTP POST /cgi-bin/set_server 通信中の何らかのエラー");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7006, tEthe_http_POST_x[c].CheckHttpState());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// Uploads the file over FTP. After a successful upload, it waits in step 2 and then moves
		/// to START_Reset_Wait. Timeouts and errors go to START_RetryNP.
		/// </summary>
		int NP10x_FTP_upload(int c, int timeout)
		{
			int exe;
			int s_mode = stepModes[c];
			if (s_mode==0)
			{ 		/* 開始 */
				Stop_Thrd(c);	/* null_send_Timer関数を止める */
				// A negative return from start_ftp_Up leaves the step at 0, so the upload start is
				// tried again on the next call.
				if (start_ftp_Up(c)<0) return 0;
				SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP1000setup.dat\"");
				ChangeModeNo(c,(int)SaCamStdafx2.eCamStart.START_FTP_UP,1);
				timeout_timer[c]= timeout <<1;
				return 0;
			}
			else if (s_mode==1)
			{ 		/* 処理中 */
				exe = tEthe_ftp_Up_Down[c].CheckExe();
				if (exe == 0)
				{	//処理中
					if (timeout_timer[c] == 0)
					{
						SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP1000setup.dat\" タイムアウト if(timeout_timer[c] == 0)");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, 5003);
						Stop_Thrd(c);	/* null_send_Timer関数を止める */
						ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP, 0);
						return 0;
					}
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.SUCCESS)
				{	//正常に受信有り
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_FTP_UP, 2);	/* SET.INIでのエラー基本的には起らないと思いますが、指定サーバーが間違っていたり・・ */
					// Step 2 counts this timer down before the reset wait begins. It uses the
					// fixed value 118 rather than the timeout parameter.
					timeout_timer[c]= 118;
					return 0;
				}
				else if (exe == (int)SaCamStdafx2.eCamStart.E_START_Pause) { timer_pause[c] = true; }	/* 通信中なので、通信終了までタイマー一旦静止 */
				else
				{ /* 通信エラー */
					SaCamStdafx2.ssFileWrite(c, mode[c] + ".  > FTP PUT \"NP1000setup.dat\" 通信中の何らかのエラー");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, tEthe_ftp_Up_Down[c].CheckStatusCode());
					Stop_Thrd(c);	/* null_send_Timer関数を止める */
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_RetryNP, 0);
					return 0;
				}
				return 0;
			}
			else if (s_mode==2)
			{ 		/* タイムアウトまち */
				// Nothing moves on until the post-upload wait reaches zero. The sequence then
				// continues with START_Reset_Wait step 0.
				if (timeout_timer[c] == 0)
				{
					ChangeModeNo(c, (int)SaCamStdafx2.eCamStart.START_Reset_Wait,0);	/* モードセット */
				}
			}
			return 0;
		}
		/////////////////////////////////////////////////////////////////////////////
	}
}
