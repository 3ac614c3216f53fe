/*
 * Runs one step of a per-camera job each time it is called, with the camera picked by index c, and
 * moves the job on through `ChangeModeNo`. Each int step method reads `stepModes[c]`: step 0
 * starts an HTTP POST, HTTP GET or ICMP ping through a start_* call, and step 1 polls the request
 * object's `CheckExe`. Later steps wait for `timeout_timer[c]` to reach zero. All of them share
 * the per-camera arrays `mode`, `stepModes`, `retry`, `timeout_timer`, `rx_timer` and
 * `timer_pause`, and they always return 0. Modes chain 10 to 11 to 12 to 13, and 2 to 3 to 4. A
 * failure stores a code in `ether_cam[c].error` and switches to mode -1.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;

using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.CameraControl;

using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;


namespace Lorvolin.Bus.AdminConsole.CameraControl
{	
	public partial class UpDownLoadExe : IDisposable
	{
		/// <summary>
		/// Mode 10 posts the bandwidth value and retries on timeout or failure. Once `retry[c]` is
		/// already above 20, the next failure ends the job with an error instead.
		/// </summary>
		private int	    NP24x_u_cgi_set_bandwidth(int c ,int timeout)
		{
			http_POST_x	tMsh_http_POST_x;
			int 	rtn_Exe,post_md;
			
			post_md = stepModes[c];
			if (post_md == 0)		//----------------------------------------------
			{
				// Every step 0 here calls `Stop_Thrd` before its start_* call, so each request for
				// camera c starts from a stopped state.
				Stop_Thrd( c );
				
				string	ss = "bandwidth=" + CamNS244Ext.get_iBandWidth_244( c );
				
				// A failed start returns with `stepModes[c]` still 0, so the next call tries to
				// start the request again.
				if(start_http_POST_set_bandwidth( c, ss ) < 0 ){
				    return( 0 );
				}
				
				SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+". > HTTP POST /cgi-bin/set_bandwidth" );

				ChangeModeNo( c, 10, 1 );
				// The shift doubles the limit: a timeout of 15 gives `timeout_timer[c]` 30 ticks.
				timeout_timer[c] = timeout<<1;
				return( 0 );
			}else
			if ( post_md == 1)	//----------------------------------------------
			{
				tMsh_http_POST_x	= tEthe_http_POST_x[c];
				rtn_Exe		= tMsh_http_POST_x.CheckExe();
				if ( rtn_Exe==0 ){
					// While `CheckEnd` is not 9000, the timer is held at 2 so it cannot expire.
					// The deadline only runs out once `CheckEnd` reports 9000.
					if ( tMsh_http_POST_x.CheckEnd() != 9000 ) {
						timeout_timer[c] = 2; 
                    }else{
	    				if ( timeout_timer[c] == 0 ){
	    					// With `retry[c]` at 21 or more the job fails. Otherwise it waits 8
	    					// ticks in step 2 and sends again from step 0.
	    					int	r = retry[c];
		    				if ( r > 20)
		    				{
		    					SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+". > HTTP POST /cgi-bin/set_bandwidth ① エラー");
		    					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7009, 5003 );
		    					Stop_Thrd( c );
		    					ChangeModeNo( c, -1, 0 );
		    					return( 0 );
		    				}
		    				
		    				SaCamStdafx2.ssFileWrite( c, mode[c] .ToString()+ ". > HTTP POST /cgi-bin/set_bandwidth ② エラー retry"
		    				                         +Convert.ToString( r+1 ) );
		    				retry[c] ++;
		    				timeout_timer[c] = ( 8 );
		    				Stop_Thrd( c );
		    				ChangeModeNo( c, 10, 2 );
		    				return( 0 );				
	    				}
                    }
				}else if ( rtn_Exe == 1 ){	//受信ＯＫ
					string	ss = tMsh_http_POST_x.ssAckData().ToString();
					Stop_Thrd( c );
					// The timer is zeroed, so step 3 passes straight on to mode 11 on its next
					// call.
					timeout_timer[c] = 0;
					ChangeModeNo( c, 10, 3 );
				}else if ( rtn_Exe == 23 ){
					// Result 23 means the request is still busy, as the later comment in this file
					// notes. The step only sets `timer_pause[c]` and keeps polling.
					timer_pause[c] = true;
				}else{
					// A 403 ends at once without a retry. Any other failure goes through the same
					// 20-retry path as a timeout.
					if(tEthe_http_POST_x[c].CheckHttpState() == 403){ //IPアドレスが登録されていない
						SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+". > HTTP POST /cgi-bin/set_bandwidth  Forbidden");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7009, tEthe_http_POST_x[c].CheckHttpState() );
						Stop_Thrd( c );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else{
						int	r = retry[c];
						if ( r > 20)
						{
							SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+". > HTTP POST /cgi-bin/set_bandwidth  ③");
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7009, tEthe_http_POST_x[c].CheckHttpState() );
							Stop_Thrd( c );
							ChangeModeNo( c, -1, 0 );
							return( 0 );
						}
						
						SaCamStdafx2.ssFileWrite( c, mode[c] .ToString()+ ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry"
						                         +Convert.ToString( r+1 ) );
						retry[c] ++;
						timeout_timer[c] = ( 8 );
						Stop_Thrd( c );
						ChangeModeNo( c, 10, 2 );
						return( 0 );
					}
				}
			}else if ( post_md ==2 ){   //---------接続WAIT---------
				// After the retry wait, the step goes back to step 0, which posts again.
				if ( timeout_timer[c] == 0 ){
					ChangeModeNo( c, 10, 0 );
				}
			}else if ( post_md == 3 ){                  //受信後の待ち
				if ( timeout_timer[c] == 0 ){
				    ChangeModeNo( c, 11, 0 );
				}
			}

			return( 0 );
		}

		/// <summary>
		/// Mode 11 posts the new speed, or skips ahead when it has not changed. It has no retries:
		/// a timeout or a failed result ends the job.
		/// </summary>
		private int	    NP24x_cgi_set_network(int c,int timeout)
		{
			int				rtn_Exe,post_md;
			http_POST_x		tMsh_http_POST_x;
			post_md = stepModes[c];

			if( post_md == 0 )      //----------------------------------------------
			{
				Stop_Thrd( c );
				
				// `string.Compare` returns 0 for equal strings. For example, if `giSpeed[c]` and
				// `giSpeed_old[c]` are both "100", the job jumps straight to mode 13 and skips the
				// ping check in mode 12.
				if( string.Compare(giSpeed[c], giSpeed_old[c] ) == 0 ){ //同じ速度なら
				    SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > POST /cgi-bin/network 通信速度が同じなのでパスする");

				    retry[c] = 0;
					mode[c] = 13;
					stepModes[c] = 0;
					return( 0 );				
				}
				
				string	ss = "speed=" + giSpeed[c];
				if( start_http_POST_network( c, ss ) < 0 ){
				    return( 0 );
				}
				
				SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > POST /cgi-bin/network" );

				ChangeModeNo( c, 11, 1 );
				timeout_timer[c] = timeout<<1;
				return( 0 );
			}else if ( post_md == 1 )   //----------------------------------------------
			{
				tMsh_http_POST_x		= tEthe_http_POST_x[c];

				rtn_Exe		= tMsh_http_POST_x.CheckExe();
				if ( rtn_Exe==0 )
				{
					// Unlike mode 10, here the deadline only counts while `CheckEnd` is 9000. Any
					// other end state re-arms it to twice the timeout.
					if ( tMsh_http_POST_x.CheckEnd() == 9000 ) {
		    			if ( timeout_timer[c] != 0 ) {
	    					return( 0 );
		    			}else{
    						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7010, 5003 );
    						Stop_Thrd( c );
    						ChangeModeNo( c, -1, 0 );
    						return( 0 );
		    			}
                    }else{
	    				timeout_timer[c] = timeout<<1;
                    }
				}else if ( rtn_Exe == 1 ){   
					Stop_Thrd( c );
					ChangeModeNo( c, 11, 2 );
					// After a successful post, step 2 waits 28 ticks before moving on to the ping
					// check in mode 12.
					timeout_timer[c] = (28);
				}else if ( rtn_Exe == 23 ){
					timer_pause[c] = true;
				}else{
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7010, tMsh_http_POST_x.CheckHttpState() );
					Stop_Thrd( c );
					ChangeModeNo( c, -1, 0 );
					return( 0 );
				}
			}else if( post_md ==2 ){
				if ( timeout_timer[c] == 0 ){
					Stop_Thrd( c );
					ChangeModeNo( c, 12, 0 );
				}
			}

			return( 0 );
		}
        
		/// <summary>
		/// Mode 12 pings the camera until three replies arrive in a row. It starts with a
		/// `start_icmp_ping` call with argument 5 and continues with argument 1, counting replies
		/// in `retry[c]`. For example, the first reply sets `retry[c]` to 1, the next makes it 2
		/// and starts another ping, and the third reaches 3 and moves to step 3.
		/// </summary>
		private int	    NP24x_wait_ping3(int c , int timeout)
		{
			int				w_md;
			
			w_md = stepModes[c];
			if( w_md == 0 ){
				Stop_Thrd( c );
				if(start_icmp_ping( c, 5 )<0){
				    return( 0 );
				}

				SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING 開始");
				
				rx_timer[c] = 0;
				ChangeModeNo( c, 12, 1 );
				
				retry[c]	= 0;
				// The deadline is set only here, so every ping in steps 1 and 2 shares this one
				// limit.
				timeout_timer[c] = timeout<<1;
			
			}else if( w_md ==1 ){
				int		x;
			    // Step 1 polls only after `rx_timer[c]` has reached 10, and step 2 only after it
			    // has reached 2.
			    if (rx_timer[c]<10){
			        return(0);
			    }

				x	= tEthe_icmp_ping_x[c].CheckExe();
				if ( x ==1 )	{
				    Stop_Thrd( c );
				    if( start_icmp_ping( c, 1 )<0){
				        return( 0 );
				    }
									
				    SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING 1個目受信完了" );
				    
				    rx_timer[c] = 0;
				    ChangeModeNo( c, 12, 2 );
				    
				    retry[c] = 1;
				}else if( x == 13 ){
					Stop_Thrd( c );
				    if( start_icmp_ping( c, 5 )<0){
				        return( 0 );
				    }

					SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING ５秒間隔で受信エラー １個目からやり直し" );
									
					rx_timer[c] = 0;
					retry[c] = 0;
				}else if( x == 23 ){
					timer_pause[c] = true;
				}else{
					SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING ５秒送信中  まだ、待ち" );
				}
			
			}else if( w_md ==2 ){
			    if(rx_timer[c]<2){
			        return(0);
			    }
			    
				int				x;
				x	= tEthe_icmp_ping_x[c].CheckExe();
				if ( x == 1 ){
					retry[c]++;
					if(retry[c] >= 3){
						SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING 3回受信完了" );

						ChangeModeNo( c, 12, 3 );
						timeout_timer[c] = (18);
					}else{
						Stop_Thrd( c );
					    if( start_icmp_ping( c, 1 )<0){
					        return( 0 );
					    }

						SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING "+retry[c]+"個目受信完了" );
										
						rx_timer[c] = 0;						
					}
				}else if( x == 13 ){
					Stop_Thrd( c );
				    if( start_icmp_ping( c, 5 )<0){
				        return( 0 );
				    }
										
					SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING １秒間隔で受信エラー １個目からやり直し" );

					rx_timer[c] = 0;
					ChangeModeNo( c, 12, 1 );
					retry[c] = 0;
				}else if( x == 23 ){
					timer_pause[c] = true;
				}
		
			}else if( w_md ==3 ){								//受信後の待ち
				if ( timeout_timer[c] == 0 ){
					retry[c] = 0;
					Stop_Thrd( c );
					ChangeModeNo( c, 13, 0 );
				}
				return( 0 );
			}
			// Steps 0 to 2 fall through to this shared deadline check. Step 3 returns before it,
			// and a move into step 3 re-arms the timer to 18, so that step is not caught by this
			// check.
			if(stepModes[c] != 3 && timeout_timer[c]==0){
			    SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > PING タイムアウトエラーで異常終了" );
			    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7015, 5003 );
				Stop_Thrd( c );
				ChangeModeNo( c, -1, 0 );
				return(0);                
			}
        	return( 0 );
		}

		/// <summary>
		/// Step 0 ends the job through `ChangeModeNo(c, -1, 0)` without setting an error code,
		/// logging that the NTP check is not done.
		/// </summary>
		private int	    NP24x_cgi_set_time(int c , int timeout)
		{
			int				rtn_Exe,post_md;
			http_POST_x		tMsh_http_POST_x;

			post_md = stepModes[c];
			if( post_md == 0 )	//----------------------------------------------
			{
				Stop_Thrd( c );
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
				retry[c] = 0;
				ChangeModeNo( c, -1, 0 );
				return(0);
			}else if( post_md ==1 )	//----------------------------------------------
			{
				tMsh_http_POST_x		= tEthe_http_POST_x[c];
				rtn_Exe					= tMsh_http_POST_x.CheckExe();
				if ( rtn_Exe==0 )
				{
					if ( tMsh_http_POST_x.CheckEnd() == 9000 ){
		    			if ( timeout_timer[c] == 0 ) {
	    					if( retry[c] > 10){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time リトライ１０回でエラー終了");
	    						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7011, 5003 );
	    						Stop_Thrd( c );
	    						ChangeModeNo( c, -1, 0 );
	    						return(0);
	    					}else{
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time リトライ");
		    					retry[c] ++;
		    					timeout_timer[c] = (8);
		    					Stop_Thrd( c );
		    					ChangeModeNo( c, 13, 2 );
	    					}
	    					return( 0 );
	    				}else{
		    				return( 0 );
		    			}	
                    }else{
	    				timeout_timer[c] = 2;
	    				return( 0 );
                    }
				}else if ( rtn_Exe == 1 ){	//受信ＯＫ
					string	ss = tMsh_http_POST_x.ssAckData().ToString();
				
					Stop_Thrd( c );
					
					if( ss.IndexOf( "403 Forbidden",0) >= 0){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time 403 Forbidden");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7011, tEthe_http_POST_x[c].CheckHttpState() );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else{
					    retry[c] = 0;
				    	ChangeModeNo( c, -1, 0 );
				    	return( 0 );
					}
				}else if ( rtn_Exe == 23 ){
					timer_pause[c] = true;
				}else{
					if(retry[c] > 20){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time 通信中の何らかのエラーで異常終了");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7011, tEthe_http_POST_x[c].CheckHttpState() );
						Stop_Thrd( c );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else{
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time 通信中の何らかのエラーで再送");
						retry[c]++;
						timeout_timer[c] = (2); 
						Stop_Thrd( c );
						ChangeModeNo( c, 13, 2 );
						return( 0 );
					}
				}
			}else if ( post_md ==2 ){
				if ( timeout_timer[c] == 0 ){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > NP24x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
					ChangeModeNo( c, 13, 0 );
				}
			}
			
			return(0);
		}
	    
		/// <summary>
		/// NP244Verのチェック
		/// </summary>
		/// <param name="c">カメラ番号</param>
		private bool NP24xVersionCheck (int c)
		{
			// For every value of `xUpDnMode` other than 1, the version check passes without
			// looking at the table.
			if (xUpDnMode != 1){						//0:VerUp==1 1:VerDn==2 2:set_network 3:DowaLoadINFO
				return true;
			}	
		
			// This is a linear search: `j` stops at the first table entry found inside
			// `camVersion[c]`. For example, with 3 entries and no match, `j` reaches 3 and the
			// result is false.
			int j=0;
			if (SaCamStdafx2.NP244_VERSION_TBL.Length > 0)
			{
				while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NP244_VERSION_TBL[j]) < 0)
				{
					j++;
					if (j >= SaCamStdafx2.NP244_VERSION_TBL.Length)
					{	
						break;
					}
				}
			}
			
			// An empty table leaves `j` at 0, and 0 < 0 is false, so the check fails when
			// `xUpDnMode` is 1.
			return (j < SaCamStdafx2.NP244_VERSION_TBL.Length) ? true : false ;
		}

		/// <summary>
		/// Mode 2 reads the camera info with an HTTP GET. It checks the version and response,
		/// parses the name and MAC address, and goes on to mode 3.
		/// </summary>
		private int	    NF28x_d_cgi_getinfo_read(int c , int timeout)
		{
			string			ss_getinfo;
			int				cc, i, ee;
			http_GET_xx		tMsh_http_GET_xx;
		    string	cr;
            byte[]  macaddr = new byte[6];
			int				rtn_Exe,get_md;
            
			get_md = stepModes[c];
			if( get_md == 0 ){
				Stop_Thrd( c );
				if(start_DownloadCAMINF(c)<0){
				    return( 0 );
				}

                SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /cgi-bin/getinfo?FILE=1" );
				
				ChangeModeNo( c, 2, 1 );
				// The deadline is set only on the first try (`retry[c]` is 0), so later retries
				// share the first deadline. That deadline is what limits the number of retries.
				if ( retry[c] == 0 )	timeout_timer[c] = timeout<<1;
				
				rx_timer[c] = 0;
				// `start_1st[c]` is set once `CheckExe` no longer reports 23.
				if(tEthe_http_GET_xx[c].CheckExe() != 23){      //CheckExeの結果が２３は送信中
				    start_1st[c] = true;
				}
			}else if( get_md == 1 ){
				if(tEthe_http_GET_xx[c].CheckExe() != 23){
				    start_1st[c] = true;
				}

				tMsh_http_GET_xx		= tEthe_http_GET_xx[c];
				
				rtn_Exe		= tMsh_http_GET_xx.CheckExe();
				if ( rtn_Exe == 0 ){
					
					if ( rx_timer[c] < 606 ) return( 0 );			//2006/11/2のHWでは600mS待たないとエラーとなる
					
					// Before the deadline, an empty result counts a retry. Step 2 then sees the
					// zeroed timer and restarts step 0 of the same mode.
					if ( timeout_timer[c] == 0 ){
                        SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NF28x エラー NF28x_d_cgi_getinfo_read ①");
                        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5003 );
                        Stop_Thrd( c );
                        ChangeModeNo( c, -1, 0 );
                        return( 0 );
					}

					retry[c] ++;
					Stop_Thrd( c );
					ChangeModeNo( c, 2, 2 );
					timeout_timer[c] = 0;
					return( 0 );
				}else if ( rtn_Exe == 1 ){
			
					ss_getinfo 	=tMsh_http_GET_xx.ssAckData().ToString();
					ee = SaCamStdafx2.get_CAM_ETHE_VER( c, ss_getinfo ,SaCamStdafx2.get_ModelNo(c));
					
					versionChecked[c]	= NF28xVersionCheck(c);
                    // The job is refused with code 5041 only when all five conditions hold: `ee`
                    // is 0, `st_mode` is nonzero, `xUpDnMode` is 1, and both the version check and
                    // `CheckDatFile` fail.
                    if ( ee == 0
					   && st_mode != 0
                       && xUpDnMode == 1
				       && versionChecked[c] == false
				       && CheckDatFile(c) == false
				       )
					{
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5041 );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
                    }
                    
        			sSaveFileName[c] = SetInfoFileName(c,ss_getinfo); //NetNameの取得

					Stop_Thrd( c );
					
					// An `ee` of 1 or 2 ends the job with its own code. This happens after
					// `sSaveFileName[c]` has already been set.
					if ( ee == 1 ){
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5010 );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else if ( ee == 2){
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5009 );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}
					
					// `cc` points just past "NAME=", and `i` points two characters before the next
					// CRLF. For example, in "NAME=ABC12\r\n", `cc` is 5 and the CRLF is at 10, so
					// `i` is 8 and the name is "ABC". Without a CRLF, `i` is -3 and the job fails
					// with code 5009.
					cc = ss_getinfo.IndexOf( "NAME=" ,0);
					if ( cc >= 0 ) cc += 5;
					i  = ( cc >= 0 ) ? ss_getinfo.IndexOf( "\r\n",cc) - 2 : -1;
					
					if (cc >= 0 && i >= 0 && cc < i) {
						// The name is copied into `camType[c]` with a limit of 50.
						SaCamStdafx2.ssCharCopy(ref SaCamStdafx2.camType[c], ss_getinfo.Substring(cc, i - cc), 50);
						cr = SaCamStdafx2.get_Item_ss2(ss_getinfo,"MAC=");
						if(cr == null){
							SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5009 );
							ChangeModeNo( c, -1, 0 );
							return( 0 );
						}
						// The MAC value is split into six fields using the "- " characters, and
						// each field is read as hex. A field that is not hex makes
						// `Convert.ToByte` throw.
						for(i=0;i<6;i++){
                            macaddr[i] = Convert.ToByte(SaCamStdafx2.get_Item_ss3(cr,i+1,"- "),16);
						}
						CamNF284Ext.put_MAC_284(c, macaddr);
						// The comparison result is kept in `verup_before[c]`. Every branch below
						// goes on to mode 3 step 0 whatever that result is.
						verup_before[c]	= SaCamStdafx2.cmp_CAM_inf( SaCamStdafx2.now_cam_inf[c] ,SaCamStdafx2.new_cam_inf[c] );
						int	ret;
						ret = verup_before[c];
						if ( ret == -5 ){
							ChangeModeNo( c, 3, 0 );
							return( 0 );
						}else if( ret == -3 ){
							ChangeModeNo( c, 3, 0 );
							return( 0 );
						}else if ( ret == 0 ){
							ChangeModeNo( c, 3, 0 );
							return( 0 );
						}else if( ret == -4 ){
							ChangeModeNo( c, 3, 0 );
						    return( 0 );
						}else{
							ChangeModeNo( c, 3, 0 );
							return( 0 );
						}
					 }else{
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, 5009 );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					 }
				}else if ( rtn_Exe == 7 ){
					// Result 7 ends the job with the HTTP state as the detail code.
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, tMsh_http_GET_xx.CheckHttpState() );
					Stop_Thrd( c );
					ChangeModeNo( c, -1, 0 );
					return( 0 );
				}else if ( rtn_Exe == 23 ){
					timer_pause[c] = true;
				}else{
					// A 403 and every other state both end the job with the HTTP state as the
					// code. Only the log line differs.
					if(tMsh_http_GET_xx.CheckHttpState() == 403){ //IPアドレスが登録されていない
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, tMsh_http_GET_xx.CheckHttpState() );
						ChangeModeNo( c, -1, 0 );
						return( 0 );						
					}else{
                        SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /cgi-bin/getinfo?FILE=1  NF28x エラー NF28x_d_cgi_getinfo_read ②" );
				        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7002, tEthe_http_GET_xx[c].CheckHttpState() );
				        Stop_Thrd( c );
				        ChangeModeNo( c, -1, 0 );
				        return( 0 );
					}
				}
			}else if ( get_md == 2 ){
				if ( timeout_timer[c] == 0 ){	
					ChangeModeNo( c, mode[c], 0 );
				}
			}
			return( 0 );
		}

		/// <summary>
		/// Mode 3 reads the network settings page. It has no retries: a timeout, an unparsable page
		/// or a failed result ends the job.
		/// </summary>
		private int     NF28x_d_GET_setup_network(int c,int timeout)
		{
			int				rtn_Exe,get_md;
			http_GET_xx		tMsh_http_GET_xx;
			
			get_md  = stepModes[c];
			if( get_md == 0 ){
				Stop_Thrd( c );
				if(start_setup_network(c) < 0){
				    return( 0 );
				}
				
				SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /admin/setup_network.html" );
				
				ChangeModeNo( c, 3, 1 );
				timeout_timer[c] = timeout<<1;
			}else if ( get_md == 1 ){
				tMsh_http_GET_xx		= tEthe_http_GET_xx[c];
				
				rtn_Exe		= tMsh_http_GET_xx.CheckExe();
                if( rtn_Exe == 0 ){
					if ( timeout_timer[c] != 0 ) return( 0 );
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /admin/setup_network.html  NF28x エラー NF28x_d_GET_setup_network ①");
                    SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7003, 5003 );
                    Stop_Thrd( c );
                    ChangeModeNo( c, -1, 0 );
				}else if ( rtn_Exe == 1 ){
					string	ss_set_network = tMsh_http_GET_xx.ssAckData().ToString();
					// `get_rx_network` returning 0 means the page could not be used, and the job
					// ends with code 5009.
					if( get_rx_network( ss_set_network ,c ) == 0 ){
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7003, 5009 );
						Stop_Thrd( c );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else{
                        if (st_mode != 0){
                            // Unless giSpeed[c] is decimal digits within the UInt32 range, 0 is
                            // stored. A value above Int32.MaxValue wraps negative in the int
                            // cast.
                            uint speed;
                            UInt32.TryParse(giSpeed[c], out speed);
                            CamNF284Ext.put_giSpeed_284(c, (int)speed);       //車内側 速度データＳＡＶＥ
                        }
					    Stop_Thrd( c );
					    // On success the job goes on to mode 4 step 0.
					    ChangeModeNo( c, 4, 0 );
					    return(0);
					}
				}else if ( rtn_Exe == 7 ){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /admin/setup_network.html  NF28x エラー NF28x_d_GET_setup_network ③");
					SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7003, tEthe_http_GET_xx[c].CheckHttpState() );
					Stop_Thrd( c );
					ChangeModeNo( c, -1, 0 );
					return( 0 );
				}else if ( rtn_Exe == 23 ){	//受信中
					timer_pause[c] = true;
				}else{
					// A 401 and other states both end with the HTTP state as the code, and are
					// told apart only in the log.
					if(tMsh_http_GET_xx.CheckHttpState() == 401){
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /admin/setup_network.html  NF28x エラー NF28x_d_GET_setup_network ⑤");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7003, tEthe_http_GET_xx[c].CheckHttpState() );
						Stop_Thrd( c );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}else{
SaCamStdafx2.ssFileWrite( c, mode[c].ToString()+ ".  > HTTP GET /admin/setup_network.html  NF28x エラー NF28x_d_GET_setup_network ④");
						SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode( 7003, tEthe_http_GET_xx[c].CheckHttpState() );
						Stop_Thrd( c );
						ChangeModeNo( c, -1, 0 );
						return( 0 );
					}
				}
			}else if ( get_md == 2 ){
				// Step 2 restarts step 0 of the current mode once the timer reaches zero.
				if ( timeout_timer[c] == 0 ){	
					ChangeModeNo(c, mode[c], 0 );
				}
			}
			return( 0 );
		}
	}

}
