/*
 * Runs, one channel at a time, a chain of polled steps that ping a device, upload a setup file by
 * FTP, POST bandwidth and network settings, and finish the sequence. Each step method checks the
 * channel's stepModes[c], does at most one step per call and returns 0, so progress depends on
 * repeated calls. The per-channel arrays mode, stepModes, timeout_timer, rx_timer, retry and
 * timer_pause, plus the worker slots, are shared by every method. In the shown code, main modes
 * run 12, 13, 14, then 16, 17, 18, 19 and end at -1 through ChangeModeNo. A failure stores a code
 * in ether_cam[c].error before the channel moves to mode -1 or 8.
 */
using System;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using SaCamStdafx2 = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
  public partial class UpDownLoadExe : IDisposable
  {
    /// <summary>
    /// Handles mode 12. It needs three ping replies: the first from a worker started with 5, the
    /// next two from workers started with 1. It then waits until a hold of 18 on timeout_timer runs
    /// down and moves to mode 13. The result is left in mode[c], stepModes[c] and
    /// ether_cam[c].error.
    /// </summary>
    private int NS95x_u_wait_ping2(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          // All worker kinds share threads[c], so any worker left from an earlier step is torn
          // down before the ping starts.
          this.Stop_Thrd(c);
          // If the start fails, the step stays at 0, so the next call tries again from the
          // beginning.
          if (this.start_icmp_ping(c, 5) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
          this.rx_timer[c] = 0;
          this.ChangeModeNo(c, 12, 1);
          this.retry[c] = 0;
          // The timeout is doubled, so a timeout of 30 gives 60. With timeout 0 the timer is
          // already 0, and the check after the switch fails the sequence on this same call.
          this.timeout_timer[c] = timeout << 1;
          break;
        case 1:
          // Results are read only after rx_timer[c] reaches 10 following the last restart. Until
          // then the call returns before the timeout check.
          if (this.rx_timer[c] < 10)
            return 0;
          int status = this.tEthe_icmp_ping_x[c].CheckExe();
          // Status 1 counts as the first reply. The worker restarts with argument 1 instead of 5,
          // retry becomes 1, and step 2 collects the rest.
          if (status == 1)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 12, 2);
            this.retry[c] = 1;
            break;
          }
          // Status 13 restarts the argument-5 ping and clears retry but stays in step 1.
          // timeout_timer is not reset, so restarts use up the same overall timeout.
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.retry[c] = 0;
            break;
          }
          // Status 23 only sets timer_pause[c] and then goes on to the timeout check.
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          // Any other status logs and returns, so this path skips the timeout check below.
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
          return 0;
        case 2:
          // Step 2 reads results once rx_timer[c] reaches 2.
          if (this.rx_timer[c] < 2)
            return 0;
          status = this.tEthe_icmp_ping_x[c].CheckExe();
          if (status == 1)
          {
            // Trace: step 2 is entered with retry 1. The next status 1 raises it to 2 and restarts
            // the worker, and the one after that raises it to 3, ending the ping phase.
            ++this.retry[c];
            if (this.retry[c] >= 3)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
              // The worker is left running here. Step 3 stops it when the hold of 18 has run down
              // to 0.
              this.ChangeModeNo(c, 12, 3);
              this.timeout_timer[c] = 18;
              return 0;
            }
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            break;
          }
          // Status 13 in step 2 drops the count and returns to step 1 with a new argument-5 ping.
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 12, 1);
            this.retry[c] = 0;
            break;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          return 0;
        case 3:
          // Both branches of step 3 return, so the hold never reaches the timeout check below.
          if (this.timeout_timer[c] == 0)
          {
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, 13, 0);
            return 0;
          }
          return 0;
        default:
          return 0;
      }
      // Only the break paths of steps 0 to 2 reach this point. If timeout_timer[c] reads 0 here,
      // the channel gets the error built from 7013 and 5003 and ends at mode -1.
      if (this.stepModes[c] != 3 && this.timeout_timer[c] == 0)
      {
        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7013, 5003);
        this.Stop_Thrd(c);
        this.ChangeModeNo(c, -1, 0);
        return 0;
      }
      return 0;
    }

    /// <summary>
    /// Handles mode 13. It uploads the file chosen by set_FTP_file_950, waits out a hold of 28 on
    /// success, then moves to mode 14. Failures record a code built from 7001 and switch to mode 8,
    /// not -1.
    /// </summary>
    private int NS95x_u_FTP_upload(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          // The upload file is chosen after Stop_Thrd has cleared the channel's worker slots and
          // before start_ftp_Up runs.
          this.set_FTP_file_950(c);
          if (this.start_ftp_Up(c) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ". > FTP PUT \"ns950setup.dat\"");
          this.ChangeModeNo(c, 13, 1);
          // Case 0 returns directly, unlike in the ping methods, so a timeout of 0 is only noticed
          // in step 1.
          this.timeout_timer[c] = timeout << 1;
          return 0;
        case 1:
          int status = this.tEthe_ftp_Up_Down[c].CheckExe();
          // The timeout is tested only while CheckExe returns 0, and it reports 5003 as the second
          // code part.
          if (status == 0)
          {
            if (this.timeout_timer[c] == 0)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ". > FTP PUT \"ns950setup.dat\" ① エラー " + 0);
              SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, 5003);
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, 8, 0);
              return 0;
            }
            break;
          }
          // Status 1 stops the worker and sets a hold of 28 in step 2 before mode 14.
          if (status == 1)
          {
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, 13, 2);
            this.timeout_timer[c] = 28;
            return 0;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          // Any other status other than 23 is final, and the error takes CheckStatusCode in place
          // of 5003.
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ". > FTP PUT \"ns950setup.dat\" ② エラー " + status);
          SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7001, this.tEthe_ftp_Up_Down[c].CheckStatusCode());
          this.Stop_Thrd(c);
          this.ChangeModeNo(c, 8, 0);
          return 0;
        case 2:
          if (this.timeout_timer[c] == 0)
          {
            this.ChangeModeNo(c, 14, 0);
            return 0;
          }
          break;
      }
      return 0;
    }

    /// <summary>
    /// Runs the same three-reply ping sequence as NS95x_u_wait_ping2, but under mode 14 with error
    /// code 7014. On success it moves on to mode 15.
    /// </summary>
    private int NS95x_u_wait_ping3(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          if (this.start_icmp_ping(c, 5) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
          this.rx_timer[c] = 0;
          this.ChangeModeNo(c, 14, 1);
          this.retry[c] = 0;
          this.timeout_timer[c] = timeout << 1;
          break;
        case 1:
          if (this.rx_timer[c] < 10)
            return 0;
          int status = this.tEthe_icmp_ping_x[c].CheckExe();
          if (status == 1)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 14, 2);
            this.retry[c] = 1;
            break;
          }
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.retry[c] = 0;
            break;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
          return 0;
        case 2:
          if (this.rx_timer[c] < 2)
            return 0;
          status = this.tEthe_icmp_ping_x[c].CheckExe();
          if (status == 1)
          {
            ++this.retry[c];
            if (this.retry[c] >= 3)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
              this.ChangeModeNo(c, 14, 3);
              this.timeout_timer[c] = 18;
              return 0;
            }
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            break;
          }
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 14, 1);
            this.retry[c] = 0;
            break;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          return 0;
        case 3:
          if (this.timeout_timer[c] == 0)
          {
            this.Stop_Thrd(c);
            // Clears retry before leaving, so whatever runs in mode 15 starts with a count of 0.
            this.retry[c] = 0;
            this.ChangeModeNo(c, 15, 0);
            return 0;
          }
          return 0;
        default:
          return 0;
      }
      if (this.stepModes[c] != 3 && this.timeout_timer[c] == 0)
      {
        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7014, 5003);
        this.Stop_Thrd(c);
        this.ChangeModeNo(c, -1, 0);
        return 0;
      }
      return 0;
    }

    /// <summary>
    /// Handles mode 16. It POSTs the channel's bandwidth value and moves to mode 17 on status 1.
    /// Timeouts and failures resend by going through step 2 back to step 0, until retry[c] goes
    /// past 20.
    /// </summary>
    private int NS95x_u_cgi_set_bandwidth(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          // The value from Ns950Settings is appended as is; for example, 3 gives "bandwidth=3".
          string parameter1 = "bandwidth=" + Ns950Settings.get_iBandWidth_950(c);
          if (this.start_http_POST_set_bandwidth(c, parameter1) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > HTTP POST /cgi-bin/set_bandwidth");
          this.ChangeModeNo(c, 16, 1);
          this.timeout_timer[c] = timeout << 1;
          return 0;
        case 1:
          http_POST_x httpPost = this.tEthe_http_POST_x[c];
          int status = httpPost.CheckExe();
          if (status == 0)
          {
            // While status is 0, the timeout only runs while CheckEnd returns 9000. Any other
            // CheckEnd value refreshes timeout_timer to timeout << 1.
            if (httpPost.CheckEnd() == 9000)
            {
              if (this.timeout_timer[c] == 0)
              {
                int num2 = this.retry[c];
                // retry is read before it is incremented. Starting from 0, readings 0 through 20
                // each allow one more attempt, and the reading of 21 ends with 7009/5003. This
                // method never resets retry, so the count starts from whatever retry[c] held on
                // entry.
                if (num2 > 20)
                {
                  SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > エラー NS95x_u_cgi_set_bandwidth ①");
                  SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7009, 5003);
                  this.Stop_Thrd(c);
                  this.ChangeModeNo(c, -1, 0);
                  return 0;
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ". > HTTP POST /cgi-bin/set_bandwidth  ③ エラー retry " + num2);
                ++this.retry[c];
                // A wait of 8 in step 2 comes before each resend.
                this.timeout_timer[c] = 8;
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, 16, 2);
                return 0;
              }
            }
            else
            {
              this.timeout_timer[c] = timeout << 1;
              break;
            }
          }
          else
          {
            if (status == 1)
            {
              // Setting the timer to 0 makes step 3 move to mode 17 on the very next call.
              this.timeout_timer[c] = 0;
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, 16, 3);
              return 0;
            }
            if (status == 23)
            {
              this.timer_pause[c] = true;
              break;
            }
            // Other statuses use the same retry counter as the timeout path, but the error carries
            // CheckHttpState.
            int num2 = this.retry[c];
            if (num2 > 20)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > エラー NS95x_u_cgi_set_bandwidth ②");
              SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7009, this.tEthe_http_POST_x[c].CheckHttpState());
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, -1, 0);
              return 0;
            }
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ". > HTTP POST /cgi-bin/set_bandwidth  ④ エラー retry " + num2);
            ++this.retry[c];
            this.timeout_timer[c] = 8;
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, 16, 2);
            return 0;
          }
          break;
        case 2:
          // After the wait, control goes back to step 0, which clears the workers and POSTs again.
          if (this.timeout_timer[c] == 0)
          {
            this.ChangeModeNo(c, 16, 0);
            return 0;
          }
          break;
        case 3:
          if (this.timeout_timer[c] == 0)
          {
            this.ChangeModeNo(c, 17, 0);
            return 0;
          }
          break;
      }
      return 0;
    }

    /// <summary>
    /// Handles mode 17. It POSTs the speed only when giSpeed[c] differs from giSpeed_old[c];
    /// otherwise it jumps straight to mode 19, skipping the ping in mode 18. There is no retry: a
    /// timeout or failure records 7010 and ends at mode -1.
    /// </summary>
    private int NS95x_cgi_set_network(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          // string.Compare returns 0 for equal strings, including when both are null.
          if (string.Compare(this.giSpeed[c], this.giSpeed_old[c]) == 0)
          {
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network 通信速度が同じなのでパスする");
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network 旧通信速度=" + this.giSpeed_old[c] + " 新通信速度=" + this.giSpeed[c]);
            this.retry[c] = 0;
            // mode and step are set directly rather than through ChangeModeNo. No finish line is
            // lost, because the target mode is not negative.
            this.mode[c] = 19;
            this.stepModes[c] = 0;
            return 0;
          }
          string parameter1 = "speed=" + this.giSpeed[c];
          if (this.start_http_POST_network(c, parameter1) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network 通信速度が異なるので送信開始");
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > POST /cgi-bin/network 旧通信速度=" + this.giSpeed_old[c] + " 新通信速度=" + this.giSpeed[c]);
          this.ChangeModeNo(c, 17, 1);
          this.timeout_timer[c] = timeout << 1;
          return 0;
        case 1:
          http_POST_x httpPost = this.tEthe_http_POST_x[c];
          int status = httpPost.CheckExe();
          if (status == 0)
          {
            if (httpPost.CheckEnd() == 9000)
            {
              if (this.timeout_timer[c] == 0)
              {
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7010, 5003);
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
                return 0;
              }
            }
            else
            {
              // A CheckEnd other than 9000 keeps renewing the timeout, as in the bandwidth step.
              this.timeout_timer[c] = timeout << 1;
              break;
            }
          }
          else
          {
            if (status == 1)
            {
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, 17, 2);
              // On success, a hold of 28 comes before the ping in mode 18.
              this.timeout_timer[c] = 28;
              return 0;
            }
            if (status == 23)
            {
              this.timer_pause[c] = true;
              break;
            }
            SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7010, httpPost.CheckHttpState());
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, -1, 0);
            return 0;
          }
          break;
        case 2:
          if (this.timeout_timer[c] == 0)
          {
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, 18, 0);
            return 0;
          }
          break;
      }
      return 0;
    }

    /// <summary>
    /// Runs the same three-reply ping sequence under mode 18 with error code 7015, then clears
    /// retry and moves to mode 19.
    /// </summary>
    private int NS95x_wait_ping3(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          if (this.start_icmp_ping(c, 5) < 0)
            return 0;
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 開始");
          this.rx_timer[c] = 0;
          this.ChangeModeNo(c, 18, 1);
          this.retry[c] = 0;
          this.timeout_timer[c] = timeout << 1;
          break;
        case 1:
          if (this.rx_timer[c] < 10)
            return 0;
          int status = this.tEthe_icmp_ping_x[c].CheckExe();
          if (status == 1)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 18, 2);
            this.retry[c] = 1;
            break;
          }
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.retry[c] = 0;
            break;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING ５秒送信中  まだ、待ち");
          return 0;
        case 2:
          if (this.rx_timer[c] < 2)
            return 0;
          status = this.tEthe_icmp_ping_x[c].CheckExe();
          if (status == 1)
          {
            ++this.retry[c];
            if (this.retry[c] >= 3)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING 3回受信完了");
              this.ChangeModeNo(c, 18, 3);
              this.timeout_timer[c] = 18;
              return 0;
            }
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 1) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING " + this.retry[c].ToString() + "個目受信完了");
            this.rx_timer[c] = 0;
            break;
          }
          if (status == 13)
          {
            this.Stop_Thrd(c);
            if (this.start_icmp_ping(c, 5) < 0)
              return 0;
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING １秒間隔で受信エラー １個目からやり直し");
            this.rx_timer[c] = 0;
            this.ChangeModeNo(c, 18, 1);
            this.retry[c] = 0;
            break;
          }
          if (status == 23)
          {
            this.timer_pause[c] = true;
            break;
          }
          return 0;
        case 3:
          if (this.timeout_timer[c] == 0)
          {
            this.Stop_Thrd(c);
            this.retry[c] = 0;
            this.ChangeModeNo(c, 19, 0);
            return 0;
          }
          return 0;
        default:
          return 0;
      }
      if (this.stepModes[c] != 3 && this.timeout_timer[c] == 0)
      {
        SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > PING タイムアウトエラーで異常終了");
        SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7015, 5003);
        this.Stop_Thrd(c);
        this.ChangeModeNo(c, -1, 0);
        return 0;
      }
      return 0;
    }

    /// <summary>
    /// Handles mode 19. Step 0 logs, clears retry and ends the sequence at mode -1 without starting
    /// a POST. Steps 1 and 2 handle a POST worker's result when stepModes[c] holds 1 or 2 on entry.
    /// </summary>
    private int NS95x_cgi_set_time(int c, int timeout)
    {
      switch (this.stepModes[c])
      {
        case 0:
          this.Stop_Thrd(c);
          SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time ■ＮＴＰチェックは行わずに正常終了■");
          this.retry[c] = 0;
          // mode[c] is still 19 here, so ChangeModeNo calls Stop_Thrd again before it logs the
          // finish line.
          this.ChangeModeNo(c, -1, 0);
          return 0;
        case 1:
          http_POST_x httpPost = this.tEthe_http_POST_x[c];
          int status = httpPost.CheckExe();
          if (status == 0)
          {
            if (httpPost.CheckEnd() == 9000)
            {
              if (this.timeout_timer[c] == 0)
              {
                // The timeout path gives up once retry exceeds 10, while the error path below
                // allows up to 20. Both use retry[c] and both resend through step 2.
                if (this.retry[c] > 10)
                {
                  SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time リトライ１０回でエラー終了");
                  SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, 5003);
                  this.Stop_Thrd(c);
                  this.ChangeModeNo(c, -1, 0);
                  return 0;
                }
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time リトライ");
                ++this.retry[c];
                this.timeout_timer[c] = 8;
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, 19, 2);
                return 0;
              }
            }
            else
            {
              // Here a CheckEnd other than 9000 resets the timer to 2, whatever timeout is.
              this.timeout_timer[c] = 2;
              break;
            }
          }
          else
          {
            if (status == 1)
            {
              // A plain substring search of ssAckData decides the outcome. A match counts as
              // failure even though the status is 1, and the error takes CheckHttpState.
              if (httpPost.ssAckData().IndexOf("403 Forbidden", 0) >= 0)
              {
                SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time 403 Forbidden");
                SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, this.tEthe_http_POST_x[c].CheckHttpState());
                this.Stop_Thrd(c);
                this.ChangeModeNo(c, -1, 0);
                return 0;
              }
              this.retry[c] = 0;
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, -1, 0);
              return 0;
            }
            if (status == 23)
            {
              this.timer_pause[c] = true;
              break;
            }
            if (this.retry[c] > 20)
            {
              SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time 通信中の何らかのエラーで異常終了");
              SaCamStdafx2.ether_cam[c].error = DeviceCtrl.MakeDllRetCode(7011, this.tEthe_http_POST_x[c].CheckHttpState());
              this.Stop_Thrd(c);
              this.ChangeModeNo(c, -1, 0);
              return 0;
            }
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time 通信中の何らかのエラーで再送");
            ++this.retry[c];
            // The resend wait is 2 here, not the 8 used by the timeout path.
            this.timeout_timer[c] = 2;
            this.Stop_Thrd(c);
            this.ChangeModeNo(c, 19, 2);
            return 0;
          }
          break;
        case 2:
          if (this.timeout_timer[c] == 0)
          {
            // Returning to step 0 means the next call logs and finishes with mode -1.
            SaCamStdafx2.ssFileWrite(c, this.mode[c].ToString() + ".  > NS95x_cgi_set_time 通信中の何らかの暫く待ったので再送開始");
            this.ChangeModeNo(c, 19, 0);
            return 0;
          }
          break;
      }
      return 0;
    }

    /// <summary>
    /// Returns true whenever xUpDnMode is not 1. Otherwise it is true only if camVersion[c]
    /// contains some entry of NS950_VERSION_TBL as a substring. Trace: with table {"X","Y"} and
    /// version "v Y", index 0 misses and index 1 hits, and 1 &lt; 2 gives true. With an empty table
    /// index stays 0, and 0 &lt; 0 gives false.
    /// </summary>
    private bool NS95xVersionCheck(int c)
    {
      if (this.xUpDnMode != 1)
        return true;
      int index = 0;
      if (0 < SaCamStdafx2.NS950_VERSION_TBL.Length)
      {
        while (SaCamStdafx2.camVersion[c].IndexOf(SaCamStdafx2.NS950_VERSION_TBL[index]) < 0)
        {
          ++index;
          if (index >= SaCamStdafx2.NS950_VERSION_TBL.Length)
            break;
        }
      }
      return index < SaCamStdafx2.NS950_VERSION_TBL.Length;
    }

    /// <summary>
    /// Tears down each worker kind the channel holds. For every non-null slot it calls Stop, aborts
    /// threads[c], disposes the worker, nulls both slots and sets end_net[c]. When all slots are
    /// null it does nothing, so the double calls made before ChangeModeNo(-1) find nothing left on
    /// the second pass.
    /// </summary>
    private void Stop_Thrd(int c)
    {
      if (this.tEthe_http_GET_xx[c] != null)
      {
        this.tEthe_http_GET_xx[c].Stop();
        this.threads[c].Abort();
        if (this.tEthe_http_GET_xx[c] != null)
          this.tEthe_http_GET_xx[c].Dispose();
        this.tEthe_http_GET_xx[c] = null;
        this.threads[c] = null;
        this.end_net[c] = true;
      }
      if (this.tEthe_http_POST_x[c] != null)
      {
        this.tEthe_http_POST_x[c].Stop();
        this.threads[c].Abort();
        if (this.tEthe_http_POST_x[c] != null)
          this.tEthe_http_POST_x[c].Dispose();
        this.tEthe_http_POST_x[c] = null;
        this.threads[c] = null;
        this.end_net[c] = true;
      }
      if (this.tEthe_http_POST_e1[c] != null)
      {
        this.tEthe_http_POST_e1[c].Stop();
        this.threads[c].Abort();
        if (this.tEthe_http_POST_e1[c] != null)
          this.tEthe_http_POST_e1[c].Dispose();
        this.tEthe_http_POST_e1[c] = null;
        this.threads[c] = null;
        this.end_net[c] = true;
      }
      if (this.tEthe_http_POST_e2[c] != null)
      {
        this.tEthe_http_POST_e2[c].Stop();
        this.threads[c].Abort();
        if (this.tEthe_http_POST_e2[c] != null)
          this.tEthe_http_POST_e2[c].Dispose();
        this.tEthe_http_POST_e2[c] = null;
        this.threads[c] = null;
        this.end_net[c] = true;
      }
      if (this.tEthe_ftp_Up_Down[c] != null)
      {
        this.tEthe_ftp_Up_Down[c].Stop();
        this.threads[c].Abort();
        if (this.tEthe_ftp_Up_Down[c] != null)
          this.tEthe_ftp_Up_Down[c].Dispose();
        this.tEthe_ftp_Up_Down[c] = null;
        this.threads[c] = null;
        this.end_net[c] = true;
      }
      // The ping slot comes last, so a null slot here simply returns.
      if (this.tEthe_icmp_ping_x[c] == null)
        return;
      this.tEthe_icmp_ping_x[c].Stop();
      this.threads[c].Abort();
      if (this.tEthe_icmp_ping_x[c] != null)
        this.tEthe_icmp_ping_x[c].Dispose();
      this.tEthe_icmp_ping_x[c] = null;
      this.threads[c] = null;
      this.end_net[c] = true;
    }

    /// <summary>
    /// Moves a channel to a new main mode and step. A negative main_mode first stops the workers,
    /// but only when the channel was not already at a negative mode. The finish line is logged only
    /// when mode or step actually changes to a negative mode. It always returns 0.
    /// </summary>
    private int ChangeModeNo(int c, int main_mode, int sub_mode)
    {
      if (main_mode <= -1 && this.mode[c] > -1)
        this.Stop_Thrd(c);
      if (this.mode[c] != main_mode || this.stepModes[c] != sub_mode)
      {
        if (main_mode < 0)
          SaCamStdafx2.ssFileWrite(c, string.Format(null, "★Finish !!", new object[0]));
      }
      this.mode[c] = main_mode;
      this.stepModes[c] = sub_mode;
      return 0;
    }

    /// <summary>
    /// Counts the channels from 0 to kiki_num - 1 whose threads slot is non-null, and returns 0
    /// when kiki_num is 0 or less. Stop_Thrd nulls that slot, so the count covers workers not yet
    /// torn down.
    /// </summary>
    public int thrd_counter_kannsi()
    {
      int num1 = 0;
      for (int index = 0; index < this.kiki_num; ++index)
      {
        if (this.threads[index] != null)
          ++num1;
      }
      return num1;
    }
  }
}
