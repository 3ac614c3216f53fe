using System;
using System.Diagnostics;
using System.Timers;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// サーチ用の機器制御
    /// </summary>
    public partial class SACamControl : AcRecCamCtrl.DeviceCtrl, IDisposable
    {
        #region private Metods

        /// <summary>
        /// シリアルNoを/live/Serialinfo.htmlから入手
        /// </summary>
        ///
        private int GetSerialNo_Serialinfo_html(InfoIpAddr InfoIpAddr, string strUserName, string strPassword, ref string strSerialNo)
        {
            string Buf = null;
            int RBufsize;

            RBufsize = 5000;

            if (GetHttpResponse(InfoIpAddr, strUserName, strPassword, "/live/Serialinfo.html", ref Buf, ref RBufsize) == false)
            {
                return MakeDllRetCode((int)ResManager.RetCode.Dll.SEARCH_ERR_REG, RBufsize);
            }

            string tmp = SaCamStdafx2.get_Item_ss(Buf, "sMacInfo = ");
            strSerialNo = SaCamStdafx2.get_Item_ss3_s(tmp, 3, "&");
            return MakeDllRetCode((int)ResManager.RetCode.Dll.SUCCESS, (int)ResManager.RetCode.Dll.SUCCESS);

        }

        /// <summary>
        /// /admin/setup_verup.html の key の後続
        /// </summary>
        private int GetSerialNo_setup_verup_html(InfoIpAddr InfoIpAddr, string strUserName, string strPassword, string key, ref string strSerialNo)
        {
            bool Margin = true;
            string tmp = null;
            string Buf = null;

            int RBufsize = 5000;
            if (GetHttpResponse(InfoIpAddr, strUserName, strPassword, "/admin/setup_verup.html", ref Buf, ref RBufsize) == false)
            {
                return MakeDllRetCode((int)ResManager.RetCode.Dll.SEARCH_ERR_REG, RBufsize);
            }

            tmp = SaCamStdafx2.get_Item_ss(Buf, key);
            strSerialNo = tmp;
            if (String.IsNullOrEmpty(tmp) == Margin)
            {
                strSerialNo = SaCamStdafx2.get_Item_ss(Buf, "sSiri=");
            }

            return MakeDllRetCode((int)ResManager.RetCode.Dll.SUCCESS, (int)ResManager.RetCode.Dll.SUCCESS);
        }
        #endregion private Metods

        #region Protected Metods

        protected int ArrayInit()
        {
            cam_ptr = 0;
            for (int xi = 0; xi < (int)SaDocSystemDef.MAX_CAMERA; xi++)
            {
                xCommStatusExe[xi] = false;
                xCommStatusSat[xi] = false;
                xStatus[xi] = -1;

                xnModelNo[xi] = -1;
                xnFtpPortNo[xi] = (int)ResManager.PortNumber.FTP;

                xinfoIpAddr[xi] = null;
                xstrUserName[xi] = null;
                xstrPassword[xi] = null;
                xstrPath[xi] = null;

                xpropCamera[xi] = null;
            }
            m_callbackUpDown = null;
            m_callbackUpDownloadState = null;

            return 0;
        }

        protected void timer1_Tick2()
        {
            bool Margin = true;

            if (xcam_num != 0 && upDownLoadExe != null)
            {
                for (int xi = 0; xi < cam_ptr; xi++)
                {
                    UpDownLoadExe exe = upDownLoadExe;

                    bool isSC100 = exe.GetCheckVer(xi);

                    int UpDownStatus = exe.CheckCommStatus(xi);


                    if (xCommStatusSat[xi] == false && UpDownStatus == (int)ResManager.RetCode.Type.STATUS_CanNOT_START_COMM_Com)
                    {
                        xCommStatusSat[xi] = true;
                        EndUpDownProc(xi);
                        xcam_num--;
                        int nComErrors = UpDownLoadExe.GetCommErrors(xi);

                        if (xcallback != null) Old_DownloadSaveCallBack(xi, nComErrors, isSC100);
                        if (m_callbackUpDown != null) New_DownloadSaveCallBack(xi, nComErrors, isSC100);
                        if (m_callbackUpDownloadState != null) New2_DownloadSaveCallBack(xi, nComErrors, isSC100);
                    }

                    if (m_callbackUpDownloadState != null)
                    {
                        if (xCommStatusExe[xi] == false && upDownLoadExe.CheckCommStatusExe(xi) == Margin)
                        {
                            xCommStatusExe[xi] = true;
                            New2_StartCallBack(xi, isSC100);
                        }
                    }

                    xStatus[xi] = UpDownStatus;
                }


            }
            else
            {/* 全て終了 */
                if (upDownLoadExe != null) upDownLoadExe.Stop_UpDownLoadExe();
                if (upDownLoadExe != null) upDownLoadExe.Dispose();
                Timer1.Enabled = false;
                InitialSACamControl();
            }

        }

        protected void EndUpDownProc(int n)
        {
            bool Margin = true;

            switch (UpDownLoadExeMode)
            {
                case 0:/*DownLOAD*/
                    xpropCamera[n] = new PropCamera();
                    xpropCamera[n].csvFile = upDownLoadExe.DownloadDataFile(n);
                    /* Commerros エラーなしか? */
                    if (Margin == IsSuccess(UpDownLoadExe.CheckCommErrors(n)))
                    {
#if (DEBUG)
                        Debug.WriteLine("xnModelNo[" + n + "]=" + xnModelNo[n]);
#endif
                        DownSavePropCamera(n);
                        Debug.WriteLine("■ ダウンロード終了 xpropCamera[" + Convert.ToString(n) + "]" + "  ModelNo:" + Convert.ToString(xpropCamera[n].ModelNo));
                    }
                    else
                    {
                        xpropCamera[n] = null;
                        Debug.WriteLine("■ ダウンロード終了 xpropCamera[" + Convert.ToString(n) + "]" + "  エラー終了なので propCamera の戻りは nullptr");
                    }
                    break;

                case 1:
                    if (xpropCamera[n] != null)
                    {
                        if (Margin == IsSuccess(UpDownLoadExe.CheckCommErrors(n)))
                        {
                            Debug.WriteLine("■ アップロード終了 xpropCamera[" + Convert.ToString(n) + "]" + "  ModelNo:" + Convert.ToString(xpropCamera[n].ModelNo));
                        }
                        else
                        {
                            Debug.WriteLine("■ アップロード終了 xpropCamera[" + Convert.ToString(n) + "]" + "  エラー終了なので propCamera の戻りは nullptr");
                            SaCamStdafx2.ssFileWrite(n, "■ アップロード終了 xpropCamera[" + Convert.ToString(n) + "]" + "  エラー終了なので propCamera の戻りは nullptr");
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        protected void InitialSACamControl()
        {
            UpDownLoadExeMode = (int)ResManager.Progress.STATUS_NOPROGRESS;


            cam_ptr = 0;
            for (int xi = 0; xi < (int)SaDocSystemDef.MAX_CAMERA; xi++)
            {
                xnModelNo[xi] = -1;
                xnFtpPortNo[xi] = (int)ResManager.PortNumber.FTP;

                xinfoIpAddr[xi] = null;
                xstrUserName[xi] = null;
                xstrPassword[xi] = null;

                xpropCamera[xi] = null;
                xstrPath[xi] = null;
            }
        }

        private void ErrorUploadEndCallBak(int n, int error)
        {
            SaCamStdafx2.ether_cam[n].check = false;
            SaCamStdafx2.ether_cam[n].cam_inf = status.CAMERA_UNKNOWN;
            int nRetcode = MakeDllRetCode((int)ResManager.RetCode.Dll.SEARCH_ERR_UPDOWNLOAD_EXEC, error);

            if (m_callbackUpDown != null) m_callbackUpDown(nRetcode, xnModelNo[n], xinfoIpAddr[n]);

            if (m_callbackUpDownloadState != null)
            {
                TargetDeviceInfo newTarfetInfo = new TargetDeviceInfo(SystemAdmin.eProgressDeviceStates.FTPStatusAdded,
                    nRetcode, (int)this.DeviceType,
                    xnModelNo[n], xinfoIpAddr[n].IpAddr, xinfoIpAddr[n].MacAddr);
                SetDevinfCallBack(n, ref newTarfetInfo);
                m_callbackUpDownloadState(newTarfetInfo);
            }

            return;
        }

        private void ErrorUploadEndCallBak(int n)
        {
            ErrorUploadEndCallBak(n, (int)ResManager.RetCode.Dll.PARAMETER_OUT_OF_RANGE);
            return;
        }

        private void ErrorDownloadEndCallBak(int n, int error)
        {
            SaCamStdafx2.ether_cam[n].check = false;
            SaCamStdafx2.ether_cam[n].cam_inf = status.CAMERA_UNKNOWN;
            int nRetcode = MakeDllRetCode((int)ResManager.RetCode.Dll.SEARCH_ERR_UPDOWNLOAD_EXEC, error);

            if (m_callbackUpDown != null) m_callbackUpDown(nRetcode, xnModelNo[n], xinfoIpAddr[n]);

            if (m_callbackUpDownloadState != null)
            {
                TargetDeviceInfo newTarfetInfo = new TargetDeviceInfo(SystemAdmin.eProgressDeviceStates.FTPStatusAdded,
                    nRetcode, (int)this.DeviceType,
                    xnModelNo[n], xinfoIpAddr[n].IpAddr, xinfoIpAddr[n].MacAddr);
                SetDevinfCallBack(n, ref newTarfetInfo);
                m_callbackUpDownloadState(newTarfetInfo);
            }

            return;
        }

        private void ErrorDownloadEndCallBak(int n)
        {
            ErrorDownloadEndCallBak(n, (int)ResManager.RetCode.Dll.PARAMETER_OUT_OF_RANGE);
            return;
        }
        #endregion protected Metods
    }
}
