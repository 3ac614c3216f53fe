/*
 * Drives per-channel update sequences for NF30x and NP50x cameras as polled step machines. Each
 * method reads stepModes[c] to pick its current step, starts an ICMP ping or HTTP POST worker, and
 * on later calls polls that worker's CheckExe result before moving on with ChangeModeNo. The
 * channel index c selects a slot in the shared per-channel arrays (stepModes, mode, retry,
 * rx_timer, timeout_timer, timer_pause), so a method is called repeatedly for the same c until it
 * hands over. Mode numbers chain the methods: a ping check in mode 14, the bandwidth POST in 16,
 * the network POST in 17, a second ping check in 18 and time setting in 19, while the NP50x ping
 * runs in mode 2 and leads to 3. Failures are reported by writing a DLL return code into
 * SaCamStdafx2.ether_cam[c].error and switching to mode -1, and every int method returns 0
 * whatever the outcome.
 */
using System;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	/// <summary>
	/// NF302更新画面Excenterで呼び出すクラス
	/// イベントハンドラ内部で使用するので、ここで使用するメッセージは全てリターンコードを使用する
	/// C言語で記述したソースをC#で再記述したもの
	/// </summary>
	public partial class UpDownLoadExe : IDisposable
	{
		/// <summary>
		/// PINGテストからの続き
		/// </summary>
		/// <param name="c"></param>
		/// <param name="timeout"></param>
		/// <returns>0：正常</returns>
		private int NF30x_u_wait_ping3(int c, int timeout)
		{
			// Step 0 starts a ping at a 5-second interval, STATUS_1 waits for the first reply,
			// STATUS_2 counts the following replies, and STATUS_3 waits out the reset before
			// handing over to mode 15. jj is a snapshot taken here, so at most one branch of the
			// else chain runs per call.
			int jj = stepModes[c];
			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				// Every start_icmp_ping in this file is preceded by Stop_Thrd on the same channel;
				// keep that order when adding a new start.
				Stop_Thrd(c);

				// ping 送信開始
				if (this.start_icmp_ping(c, 5) < 0) return 0;

				// デバッグログの出力
				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 開始"));

				// If start_icmp_ping returned a negative value, the method has already returned
				// with the step still 0, so the start is tried again on the next call.
				rx_timer[c] = 0;
				ChangeModeNo(c, 14, 1);
				retry[c] = 0;									// リトライ回数
				// timeout_timer is set once here and is not reset when later replies succeed, so
				// all three replies must arrive within this one budget; for example, a timeout of
				// 30 gives 60. A timeout of 0 leaves the timer at 0, so the check at the end can
				// fail the sequence on this same call.
				timeout_timer[c] = timeout * 2;		// タイムアウト初期値
			}
			//------------------------------------ ステータスチェック
			else
				//------------------------------------ １つ目受信完了待ち
				if (jj == AcCamConst.STATUS_1)
				{
					//----１回目通信終了まで何回分の時間が掛かるか分からない為、時間が短い時は制御を返す
					// ※時間が足りない場合に２回目の返しが混在する為の対策
					if (rx_timer[c] < 10) return 0;

					// CheckExe results are handled as follows: FIN_1 is a received reply,
					// STATUS_13 a receive error, and 23 sets timer_pause; any other value means
					// the ping is still running.
					int ret = tEthe_icmp_ping_x[c].CheckExe();
					if (ret == AcCamConst.FIN_1)
					{
						// 終了
						Stop_Thrd(c);

						// 次のステップ
						if (this.start_icmp_ping(c, 1) < 0) return 0;

						// デバッグログの出力
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 1個目受信完了"));

						rx_timer[c] = 0;
						ChangeModeNo(c, 14, 2);
						// From here on retry[c] counts successes, so the STATUS_2 branch finishes
						// after two more replies raise it to 3.
						retry[c] = 1;								// 何回、成功したか、を取る
					}
					else if (ret == AcCamConst.STATUS_13)
					{
						// １回目のエラー
						Stop_Thrd(c);
						// A receive error restarts the 5-second ping with the success count
						// cleared. The step stays STATUS_1, and the overall timeout keeps running.
						if (this.start_icmp_ping(c, 5) < 0) return 0;

						// デバッグログの出力
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し"));

						rx_timer[c] = 0;
						retry[c] = 0;
					}
					else if (ret == 23)
					{
						//---タイマを一時停止へ
						timer_pause[c] = true;
					}
					else
					{
						// This return, like the rx_timer returns, skips the timeout check at the
						// end of the method. In STATUS_1 and STATUS_2 that check is therefore
						// evaluated only on calls where CheckExe gave FIN_1, STATUS_13 or 23.
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒送信中  まだ、待ち"));
						return 0;
					}

				}
				//------------------------------------ 二つ目以降受信完了待ち
				else
					if (jj == AcCamConst.STATUS_2)
					{
						// Follow-up pings run at a 1-second interval, so only 2 rx_timer counts
						// are waited before polling.
						if (rx_timer[c] < 2) return 0;
						
						int ret = tEthe_icmp_ping_x[c].CheckExe();
						if (ret == AcCamConst.FIN_1)
						{
							retry[c]++;

							// As a trace, the second reply raises retry from 1 to 2 and starts
							// another ping, and the third raises it to 3, which ends the count.
							if (retry[c] >= 3)
							{
								// 最大回数なら終了
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 3回受信完了"));
								// The ping worker is left running here; it is stopped in the
								// STATUS_3 branch once timeout_timer, now 18, reaches 0.
								ChangeModeNo(c, 14, 3);

								// リセットの最大時間を待つ
								timeout_timer[c] = 18;
								return 0;
							}
							else
							{
								// 終了
								Stop_Thrd(c);

								// 次のステップ
								if (this.start_icmp_ping(c, 1) < 0) return 0;

								// デバッグログの出力
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING " + retry[c] + "個目受信完了"));

								rx_timer[c] = 0;
							}
						}
						else if (ret == AcCamConst.STATUS_13)
						{
							// Unlike the STATUS_1 error case, this one goes back to step 1, so the
							// next reply again needs 10 rx_timer counts and the 5-second ping.
							Stop_Thrd(c);
							if (this.start_icmp_ping(c, 5) < 0) return 0;

							// デバッグログの出力
							SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し"));

							rx_timer[c] = 0;
							ChangeModeNo(c, 14, 1);
							retry[c] = 0;
						}
						else if (ret == 23)
						{
							//---タイマを一時停止へ
							timer_pause[c] = true;
						}
						else
						{
							return 0;
						}

					}
					else
						//------------------------------------ リセット完了待ち
						if (jj == AcCamConst.STATUS_3)
						{
							// STATUS_3 returns on every call, so the timeout check below never
							// applies while waiting for the reset. retry is cleared before the
							// hand-over to mode 15.
							if (timeout_timer[c] == 0)
							{
								retry[c] = 0;
								Stop_Thrd(c);
								ChangeModeNo(c, 15, 0);
							}
							return 0;
						}
			//------------------------------------ 途中でタイムアウトすればエラー
			if (stepModes[c] != AcCamConst.STATUS_3)
			{
				// This check is reached from step 0 and from some STATUS_1 and STATUS_2 calls. It
				// reads stepModes again rather than jj because the branches above may have changed
				// the step.
				if (timeout_timer[c] == 0)
				{
					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING タイムアウトエラーで異常終了"));

					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7014, AcCamConst.FIX_ERR_05003);
					Stop_Thrd(c);
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// 通信速度の変更 set_bandwidth
		/// </summary>
		/// <param name="c"></param>
		/// <returns>0：正常</returns>
		private int NF30x_u_cgi_set_bandwidth(int c, int timeout)
		{
			// Step 0 sends the bandwidth POST, STATUS_1 polls it, STATUS_2 waits before resending
			// from step 0, and STATUS_3 passes to mode 17 once timeout_timer is 0.
			int jj = stepModes[c];
			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				Stop_Thrd(c);
				// The body is the form field bandwidth= followed by the value
				// CamNF302Ext.get_iBandWidth_302 gives for this channel.
				String Body = "bandwidth=" + CamNF302Ext.get_iBandWidth_302(c);
				if (this.start_http_POST_set_bandwidth(c, Body) < 0) return 0;

				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > HTTP POST /cgi-bin/set_bandwidth"));

				// retry is not cleared in step 0, so resends that come back through STATUS_2 keep
				// counting toward the RETRY_20 limit.
				ChangeModeNo(c, 16, 1);
				timeout_timer[c] = timeout * 2;							// タイムアウト設定
				return 0;
			}
			else if (jj == AcCamConst.STATUS_1)
			{
				// CheckExe STATUS_0 means the POST is still running. The timeout is enforced only
				// while CheckEnd reports HTTP_STATUS_9000; any other CheckEnd value refreshes
				// timeout_timer to timeout * 2, so the deadline keeps moving.
				http_POST_x httpPost = tEthe_http_POST_x[c];

				int ret = httpPost.CheckExe();
				//------------------------------------ 受信チェック
				if (ret == AcCamConst.STATUS_0)
				{
					//------------------------------------ ＨＴＴＰレスポンス待ち
					if (httpPost.CheckEnd() == AcCamConst.HTTP_STATUS_9000)
					{
						//------------------------- ＨＴＴＰレスポンスタイムアウトに成れば？
						if (timeout_timer[c] == 0)
						{
							// ＨＴＴＰレスポンスタイムアウト
							int iRetry = retry[c];
							// The error is raised only once retry exceeds RETRY_20; starting from
							// 0, this allows RETRY_20 + 1 resends before ERR_7009 is set.
							if (iRetry > AcCamConst.RETRY_20)
							{
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > エラー NF30x_u_cgi_set_bandwidth ①"));

								SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7009, AcCamConst.FIX_ERR_05003);
								Stop_Thrd(c);
								ChangeModeNo(c, -1, 0);
								return 0;
							}
							else
							{
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ③ エラー retry " + iRetry) + "");

								// A resend waits 8 timer counts in STATUS_2 and then restarts the
								// POST from step 0.
								retry[c]++;
								timeout_timer[c] = 8;
								Stop_Thrd(c);
								ChangeModeNo(c, 16, 2);
								return 0;
							}
						}
					}
					else
					{
						//------------------------- タイマーチェック可 HTTPレスポンス待ち
						timeout_timer[c] = timeout * 2;
					}
				}
				//------------------------------------ イーサネット切断
				else if (ret == AcCamConst.FIN_1)
				{
					// Zeroing timeout_timer makes STATUS_3 hand over to mode 17 on the next call.
					timeout_timer[c] = 0;
					Stop_Thrd(c);
					ChangeModeNo(c, 16, 3);
					return 0;
				}
				//------------------------------------ タスク中断
				else if (ret == 23)
				{
					//---タイマを一時停止へ
					timer_pause[c] = true;
				}
				//------------------------------------ エラー
				else
				{

					// Any other CheckExe result is treated as a transfer error and shares the
					// retry counter and limit with the response timeout. Its final error carries
					// httpPost.CheckHttpState instead of FIX_ERR_05003.
					int iRetry = retry[c];
					if (iRetry > AcCamConst.RETRY_20)
					{
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > エラー NF30x_u_cgi_set_bandwidth ②"));

						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7009, httpPost.CheckHttpState());
						Stop_Thrd(c);
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					else
					{
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry " + iRetry) + "");

						retry[c]++;
						timeout_timer[c] = 8;
						Stop_Thrd(c);
						ChangeModeNo(c, 16, 2);
						return 0;
					}
				}
			}
			//------------------------------------ 再送待ち
			else if (jj == AcCamConst.STATUS_2)
			{
				if (timeout_timer[c] == 0)
				{
					ChangeModeNo(c, 16, 0);
				}
			}
			//------------------------------------ リセット完了待ち
			else if (jj == AcCamConst.STATUS_3)
			{
				if (timeout_timer[c] == 0)
				{
					ChangeModeNo(c, 17, 0);
				}
			}
			return 0;
		}

		/// <summary>
		/// 通信速度の変更 network
		/// </summary>
		/// <param name="c"></param>
		/// <returns>0：正常</returns>
		private int NF30x_cgi_set_network(int c, int timeout)
		{
			// This follows the same POST pattern as set_bandwidth but never resends: a response
			// timeout or error ends with ERR_7010, and success waits 28 counts before the second
			// ping check in mode 18.
			int jj = stepModes[c];

			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				Stop_Thrd(c);

				//---    前回と同じならパスする
				if (String.Compare(giSpeed[c], giSpeed_old[c]) == 0)
				{
					// When the new speed equals the old one, mode and step are set directly to 19
					// and 0. This skips both this POST and the mode 18 ping check and goes
					// straight to time setting.
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > POST /cgi-bin/network 通信速度が同じなのでパスする"));
					retry[c] = 0;
					mode[c] = 19;
					stepModes[c] = 0;
					return 0;
				}
				// giSpeed[c] is sent as it is in the speed= field, and both the old and the new
				// values are logged below.
				String Body = "speed=" + giSpeed[c];
				if (this.start_http_POST_network(c, Body) < 0) return 0;

				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > POST /cgi-bin/network 通信速度が異なるので送信開始"));
				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > POST /cgi-bin/network 旧通信速度=" + giSpeed_old[c] + " 新通信速度=" + giSpeed[c]));

				ChangeModeNo(c, 17, 1);
				timeout_timer[c] = timeout * 2;						// タイムアウト設定
				return 0;
			}
			else if (jj == AcCamConst.STATUS_1)
			{
				http_POST_x httpPost = tEthe_http_POST_x[c];

				int ret = httpPost.CheckExe();
				//------------------------------------ 受信チェック
				if (ret == AcCamConst.STATUS_0)
				{
					//------------------------------------ ＨＴＴＰレスポンス待ち
					if (httpPost.CheckEnd() == AcCamConst.HTTP_STATUS_9000)
					{
						//------------------------- ＨＴＴＰレスポンスタイムアウトに成れば？
						if (timeout_timer[c] == 0)
						{
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7010, AcCamConst.FIX_ERR_05003);
							Stop_Thrd(c);
							ChangeModeNo(c, -1, 0);
							return 0;
						}
					}
					else
					{
						//------------------------- タイマーチェック可 HTTPレスポンス待ち
						timeout_timer[c] = timeout * 2;
					}
				}
				//------------------------------------ イーサネット切断
				else if (ret == AcCamConst.FIN_1)
				{
					Stop_Thrd(c);
					ChangeModeNo(c, 17, 2);
					timeout_timer[c] = 28;
					return 0;
				}
				else if (ret == 23)
				{
					timer_pause[c] = true;
				}
				else
				{
					// The worker's HTTP state goes into the error code, so the failure cause is
					// kept.
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7010, httpPost.CheckHttpState());
					Stop_Thrd(c);
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}

			//------------------------------------ リセット完了待ち
			if (jj == AcCamConst.STATUS_2)
			{
				// Once the 28-count wait from the FIN_1 branch ends, the worker is stopped and
				// mode 18 starts its ping check.
				if (timeout_timer[c] == 0)
				{
					Stop_Thrd(c);
					ChangeModeNo(c, 18, 0);
				}
			}
			return 0;
		}

		/// <summary>
		/// PINGテストの続き
		/// </summary>
		/// <param name="c"></param>
		/// <param name="timeout"></param>
		/// <returns>0：正常</returns>
		private int NF30x_wait_ping3(int c, int timeout)
		{
			// This is the same ping sequence as NF30x_u_wait_ping3, but it runs in mode 18, hands
			// over to mode 19, and uses ERR_7015 on timeout; keep the two in line when changing
			// either.
			int jj = stepModes[c];
			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				Stop_Thrd(c);

				// 送信開始
				if (this.start_icmp_ping(c, 5) < 0) return 0;

				// デバッグログの出力
				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 開始"));

				rx_timer[c] = 0;
				ChangeModeNo(c, 18, 1);
				retry[c] = 0;								// リトライ回数
				timeout_timer[c] = timeout * 2;		// タイムアウト初期値
			}
			else
				//------------------------------------ １つ目受信完了待ち
				if (jj == AcCamConst.STATUS_1)
				{
					//----１回目通信終了まで何回分の時間が掛かるか分からない為、時間が短い時は制御を返す
					// ※時間が足りない場合に２回目の返しが混在する為の対策
					if (rx_timer[c] < 10) return 0;

					int ret = tEthe_icmp_ping_x[c].CheckExe();
					if (ret == AcCamConst.FIN_1)
					{
						// 終了
						Stop_Thrd(c);

						// 次のステップ
						if (this.start_icmp_ping(c, 1) < 0) return 0;

						// デバッグログの出力
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING " + retry[c] + "個目受信完了"));

						rx_timer[c] = 0;
						ChangeModeNo(c, 18, 2);
						retry[c] = 1;									// 何回、成功したか、を取る
					}
					else if (ret == AcCamConst.STATUS_13)
					{
						// １回目のエラー
						Stop_Thrd(c);
						if (this.start_icmp_ping(c, 5) < 0) return 0;

						// デバッグログの出力
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し"));

						rx_timer[c] = 0;
						retry[c] = 0;
					}
					else if (ret == 23)
					{
						//---タイマを一時停止へ
						timer_pause[c] = true;
					}
					else
					{
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒送信中  まだ、待ち"));
						return 0;
					}

				}
				//------------------------------------ 二つ目以降受信完了待ち
				else
					if (jj == AcCamConst.STATUS_2)
					{
						if (rx_timer[c] < 2) return 0;

						int ret = tEthe_icmp_ping_x[c].CheckExe();
						if (ret == AcCamConst.FIN_1)
						{
							retry[c]++;

							if (retry[c] >= 3)
							{
								// 最大回数なら終了
								// デバッグログの出力
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 3回受信完了"));
								// As in the mode 14 version, the worker keeps running until
								// STATUS_3 stops it after 18 counts.
								ChangeModeNo(c, 18, 3);

								// リセットの最大時間を待つ
								timeout_timer[c] = 18;
								return 0;
							}
							else
							{
								// 終了
								Stop_Thrd(c);

								// 次のステップ
								if (this.start_icmp_ping(c, 1) < 0) return 0;

								// デバッグログの出力
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING " + retry[c] + "個目受信完了"));

								rx_timer[c] = 0;
							}
						}
						else if (ret == AcCamConst.STATUS_13)
						{
							Stop_Thrd(c);
							if (this.start_icmp_ping(c, 5) < 0) return 0;

							// デバッグログの出力
							SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し"));

							rx_timer[c] = 0;
							// This falls back to step 1 and the 5-second ping. retry and rx_timer
							// restart from 0, but timeout_timer does not.
							ChangeModeNo(c, 18, 1);
							retry[c] = 0;
						}
						else if (ret == 23)
						{
							//---タイマを一時停止へ
							timer_pause[c] = true;
						}
						else
						{
							return 0;
						}

					}
					else
						//------------------------------------ リセット完了待ち
						if (jj == AcCamConst.STATUS_3)
						{
							// retry is cleared before the set_time step, whose resend limits
							// compare retry against 10 and 20.
							if (timeout_timer[c] == 0)
							{
								retry[c] = 0;
								Stop_Thrd(c);
								ChangeModeNo(c, 19, 0);
							}
							return 0;
						}
			//------------------------------------ 途中でタイムアウトすればエラー
			if (stepModes[c] != AcCamConst.STATUS_3)
			{
				if (timeout_timer[c] == 0)
				{
					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING タイムアウトエラーで異常終了"));

					// Unlike the mode 14 version, this branch does not return by itself, but the
					// method returns 0 right after in either case.
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7015, AcCamConst.FIX_ERR_05003);
					Stop_Thrd(c);
					ChangeModeNo(c, -1, 0);
				}
			}
			return 0;
		}

		/// <summary>
		/// 時刻の設定
		/// </summary>
		/// <param name="c"></param>
		/// <returns>0：正常</returns>
		private int NF30x_cgi_set_time(int c, int timeout)
		{
			// Step 0 ends the sequence at once with mode -1 and sends no request, so STATUS_1 and
			// STATUS_2 are not reached from step 0.
			int jj = stepModes[c];
			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				Stop_Thrd(c);

				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■"));
                retry[c] = 0;
                ChangeModeNo(c, -1, 0);
                return 0;
			}
			else if (jj == AcCamConst.STATUS_1)
			{
				// On a response timeout, resends are allowed while retry is 10 or less, which is
				// 11 resends from 0, and then ERR_7011 is set. While CheckEnd is not
				// HTTP_STATUS_9000, timeout_timer is held at 2.
				http_POST_x httpPost = tEthe_http_POST_x[c];

				int ret = httpPost.CheckExe();
				//------------------------------------ 受信チェック
				if (ret == AcCamConst.STATUS_0)
				{
					//------------------------------------ ＨＴＴＰレスポンス待ち
					if (httpPost.CheckEnd() == AcCamConst.HTTP_STATUS_9000)
					{
						//------------------------- ＨＴＴＰレスポンスタイムアウトに成れば？
						if (timeout_timer[c] == 0)
						{
							// ＨＴＴＰレスポンスタイムアウト
							if (retry[c] > 10)
							{
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time リトライ１０回でエラー終了"));

								SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7011, AcCamConst.FIX_ERR_05003);
								Stop_Thrd(c);
								ChangeModeNo(c, -1, 0);
								return 0;
							}
							else
							{
								SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time リトライ"));
								retry[c]++;

								timeout_timer[c] = 8;
								Stop_Thrd(c);
								ChangeModeNo(c, 19, 2);
								return 0;
							}
						}
					}
					else
					{
						//------------------------- タイマーチェック可 HTTPレスポンス待ち
						timeout_timer[c] = 2;
					}
				}
				//------------------------------------ イーサネット切断
				else if (ret == AcCamConst.FIN_1)
				{
					// A finished exchange whose acknowledged data contains "403 Forbidden" counts
					// as a failure. Any other finished response ends normally with retry cleared
					// and no error written.
					if (String.Copy(httpPost.ssAckData()).IndexOf("403 Forbidden", 0) >= 0)
					{
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time 403 Forbidden"));

						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7011, httpPost.CheckHttpState());
						Stop_Thrd(c);
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					else
					{
						retry[c] = 0;
						Stop_Thrd(c);
						ChangeModeNo(c, -1, 0);
						return 0;
					}
				}
				else if (ret == 23)
				{
					//---タイマを一時停止へ
					timer_pause[c] = true;
				}
				else
				{
					//--- xの暫くまって再送してみる
					if (retry[c] > 20)
					{
						// Other CheckExe results allow resends while retry is 20 or less, and then
						// ERR_7011 is set with the HTTP state.
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time 通信中の何らかのエラーで異常終了"));

						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7011, httpPost.CheckHttpState());
						Stop_Thrd(c);
						ChangeModeNo(c, -1, 0);
						return 0;
					}
					else
					{
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time 通信中の何らかのエラーで再送"));
						retry[c]++;

						// After this 2-count wait, STATUS_2 returns to step 0 of mode 19.
						timeout_timer[c] = 2;
						Stop_Thrd(c);
						ChangeModeNo(c, 19, 2);
						return 0;
					}
				}
			}

			//------------------------------------ リセット完了待ち
			if (jj == AcCamConst.STATUS_2)
			{
				if (timeout_timer[c] == 0)
				{
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > NF30x_cgi_set_time 通信中の何らかの暫く待ったので再送開始"));
					ChangeModeNo(c, 19, 0);
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns false only when xUpDnMode is 1 and no entry of NF302_VERSION_TBL occurs as a
		/// substring of camVersion[c]; any other xUpDnMode gives true. An empty table leaves i at
		/// 0, which equals the length, so that case also gives false.
		/// </summary>
		private bool NF30xVersionCheck(int c)
		{
			// 更新対象のバージョンか調べる
			if (xUpDnMode == 1)
			{
				Int32 i = 0;
				if (0 < SaCamStdafx2.NF302_VERSION_TBL.Length)
				{
					// The scan stops at the first table entry found in the version string, or when
					// i reaches the table length, which means no match.
					while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NF302_VERSION_TBL[i]) < 0)
					{
						i++;
						if (i >= SaCamStdafx2.NF302_VERSION_TBL.Length) break;
					}
				}
				//---対象機種ではない
				if (i >= SaCamStdafx2.NF302_VERSION_TBL.Length)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 5秒PINGテスト
		/// </summary>
		/// <param name="c"></param>
		/// <param name="timeout"></param>
		/// <returns>0：正常</returns>
		private Int32 NP50x_d_wait_ping1(Int32 c, Int32 timeout)
		{
			Int32 jj;

			// This is the same ping pattern as the NF30x versions, running in mode 2 and handing
			// over to mode 3, but it uses separate if blocks rather than an else chain. Because jj
			// is a local snapshot, a call that runs step 0 does not also run STATUS_1.
			jj = stepModes[c];
			//------------------------------------ 開始タイマスタート
			if (jj == 0)
			{
				Stop_Thrd(c);

				// ping 送信開始
				if (this.start_icmp_ping(c, 5) < 0) return 0;    //---５秒間隔で開始

				// デバッグログの出力
				SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 開始"));

				rx_timer[c] = 0;
				ChangeModeNo(c, 2, 1);
				retry[c] = 0;                             // リトライ回数
				timeout_timer[c] = timeout * 2;    // タイムアウト初期値
			}

			//------------------------------------ ステータスチェック
			//------------------------------------ １つ目受信完了待ち
			if (jj == AcCamConst.STATUS_1)
			{
				//----１回目通信終了まで何回分の時間が掛かるか分からない為、時間が短い時は制御を返す
				// ※時間が足りない場合に２回目の返しが混在する為の対策
				if (rx_timer[c] < 10) return 0;

				Int32 ret = tEthe_icmp_ping_x[c].CheckExe();
				if (ret == AcCamConst.FIN_1)
				{
					// 終了
					Stop_Thrd(c);

					// 次のステップ
					if (this.start_icmp_ping(c, 1) < 0) return 0;        //---１秒間隔で開始

					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 1個目受信完了"));

					rx_timer[c] = 0;
					// This switches to step 2 with the success count at 1, and the next ping runs
					// at a 1-second interval.
					ChangeModeNo(c, 2, 2);
					retry[c] = 1;                           // 何回、成功したか、を取る
				}
				else if (ret == AcCamConst.STATUS_13)
				{
					// １回目のエラー
					Stop_Thrd(c);
					if (this.start_icmp_ping(c, 5) < 0) return 0;

					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒間隔で受信エラー １個目からやり直し"));

					rx_timer[c] = 0;
					retry[c] = 0;
				}
				else if (ret == 23)
				{
					//---タイマを一時停止へ
					timer_pause[c] = true;
				}
				else
				{
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING ５秒送信中  まだ、待ち"));
					return 0;
				}
			}

			//------------------------------------ 二つ目以降受信完了待ち
			if (jj == AcCamConst.STATUS_2)
			{
				if (rx_timer[c] < 2) return 0;

				Int32 ret = tEthe_icmp_ping_x[c].CheckExe();
				if (ret == AcCamConst.FIN_1)
				{
					retry[c]++;

					// Here the success limit is AcCamConst.RETRY_3 and follow-up pings use a
					// 2-second interval, while the wait before polling is still 2 rx_timer counts.
					if (retry[c] >= AcCamConst.RETRY_3)
					{
						// 最大回数なら終了
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING 3回受信完了"));
						ChangeModeNo(c, 2, 3);

						// リセットの最大時間を待つ
						timeout_timer[c] = 18;

						return 0;
					}
					else
					{
						// 終了
						Stop_Thrd(c);

						// 次のステップ
						if (this.start_icmp_ping(c, 2) < 0) return 0;        //---２秒間隔で開始

						// デバッグログの出力
						SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING " + retry[c] + "個目受信完了"));

						rx_timer[c] = 0;
					}
				}
				else if (ret == AcCamConst.STATUS_13)
				{
					Stop_Thrd(c);
					if (this.start_icmp_ping(c, 5) < 0) return 0;

					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING １秒間隔で受信エラー １個目からやり直し"));

					rx_timer[c] = 0;
					// A receive error in step 2 returns to step 1 and the 5-second ping and clears
					// the success count.
					ChangeModeNo(c, 2, 1);
					retry[c] = 0;
				}
				else if (ret == 23)
				{
					//---タイマを一時停止へ
					timer_pause[c] = true;
				}
				else
				{
					return 0;
				}
			}

			//------------------------------------ リセット完了待ち
			if (jj == AcCamConst.STATUS_3)
			{
				// Both paths of STATUS_3 return, so the timeout check is skipped while waiting for
				// the reset.
				if (timeout_timer[c] == 0)
				{
					Stop_Thrd(c);
					retry[c] = 0;
					ChangeModeNo(c, 3, 0);
					return 0;
				}
				else
				{
					return 0;
				}
			}

			//------------------------------------ 途中でタイムアウトすればエラー
			if (stepModes[c] != AcCamConst.STATUS_3)
			{
				if (timeout_timer[c] == 0)
				{
					// デバッグログの出力
					SaCamStdafx2.ssFileWrite(c, (mode[c] + ".  > PING タイムアウトエラーで異常終了"));

					// ERR_7013 with FIX_ERR_05003 marks a timeout in this NP50x ping stage.
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(AcCamConst.ERR_7013, AcCamConst.FIX_ERR_05003); //---ＤＬＬエラーコード：７０１３
					Stop_Thrd(c);
					ChangeModeNo(c, -1, 0);
					return 0;
				}
			}
			return 0;
		}
	}

}
