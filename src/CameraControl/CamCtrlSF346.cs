/*
 * Controls one camera model over HTTP CGI and FTP as a specialization of CamCtrlNP502. It builds
 * CGI texts from a PropCamera's properties, turns a setup text into lists of CGI requests and
 * sends them, and moves a setup file between a local folder and the camera by FTP. The
 * CreateCgiText overrides return 0 and add nothing when their property is not marked for upload;
 * otherwise they append CGIText items to the caller's list. Setdata1ParamToUpload and
 * Setdata2ParamToUpload parse KEY,"value" lines into parallel arrays of method, CGI path and
 * parameter string, which UploadSetdata1 and UploadSetdata2 then send in order, stopping at the
 * first failed request. The MPEG overrides rewrite the inherited CGI name tables in place, so
 * those tables are state shared between calls, and most operations turn exceptions into codes from
 * DeviceCtrl.MakeDllRetCode and write elapsed time with an OK/NG result to debug output.
 */
namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcDocument;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Overrides its base where this model uses other CGI names, value tables or setup-text keys.
    /// The two file-name fields set in the constructor feed the FTP upload, and ModelNo returns 60.
    /// </summary>
    public class CamCtrlSF346 : CamCtrlNP502
    {
        /// <summary>
        /// Setup-text keys searched for by Setdata1ParamToUpload. The key at index n maps to the
        /// parameter name at the same index in IMAGE_ADJUST_PARAM_346_TBL, so both arrays must keep
        /// the same length (18) and order. The "BW," entry carries its comma, so it is parsed with
        /// a one-character offset and only at a line start.
        /// </summary>
        private static string[] IMAGE_ADJUST_346_TBL = new string[] { "WHITEBAL", "APERTURE", "SENSITIVITY", "BLC", "ALCELC", "WDR", "SHUTTER", "AGC", "DNR", "CHROMA", "PEDESTAL", "BW,", "BWLEVEL", "BWTIME", "DARKCOMP", "RVOL", "BVOL", "FACESD" };
        /// <summary>
        /// Parameter names paired by index with IMAGE_ADJUST_346_TBL. A value found for key n is
        /// sent as name=value, using the name at index n.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_346_TBL = new string[] { "whitebalance", "sharpness", "slowshutter", "blc", "alc_elc", "sd", "shutter", "agc", "dnr", "chroma", "pedestal", "black_white", "black_white_level", "black_white_time", "dark_revise", "rvol", "bvol", "sd_face" };
        /// <summary>
        /// Single key for the mask area. When its value is 48 characters long,
        /// Setdata1ParamToUpload packs it into 12 hex characters before sending it under the paired
        /// name.
        /// </summary>
        private static string[] IMAGE_ADJUST_346_TBL2 = new string[] { "CGI_IMAGE_ADJUST_MASKAREA" };
        /// <summary>
        /// The paired name already holds "mask=set&amp;maskarea". After formatting, the entry
        /// becomes mask=set&amp;maskarea=&lt;hex&gt;, so one list entry carries two query
        /// parameters.
        /// </summary>
        private static string[] IMAGE_ADJUST_PARAM_346_TBL2 = new string[] { "mask=set&maskarea" };
        /// <summary>
        /// Privacy-zone keys paired by index with PRIVACYMODE_PARAM_346_TBL (10 entries each). All
        /// values found go into one privacymode request.
        /// </summary>
        private static string[] PRIVACYMODE_346_TBL = new string[] { "PRVULX1", "PRVULY1", "PRVBRX1", "PRVBRY1", "PRVULX2", "PRVULY2", "PRVBRX2", "PRVBRY2", "PRVMODE1", "PRVMODE2" };
        private static string[] PRIVACYMODE_PARAM_346_TBL = new string[] { "area1_ulx", "area1_uly", "area1_brx", "area1_bry", "area2_ulx", "area2_uly", "area2_brx", "area2_bry", "zone1_display", "zone2_display" };
        /// <summary>
        /// FTP directory that UploadFTPInfo changes to before uploading the setup file. The
        /// constructor sets it to C:\.
        /// </summary>
        protected string m_SetupFolerName;
        /// <summary>
        /// Name of the setup file. UploadFTPInfo uses it for the local copy under the per-address
        /// data folder and also as the remote file name.
        /// </summary>
        protected string m_NewSetupFileName;
        /// <summary>
        /// VMD keys paired by index with VMDAREA_PARAM_346_TBL (29 entries each). They hold four
        /// corner values for each of four areas, then a threshold, a state and a sensitivity per
        /// area, then one last single key. All values found go into one set_vmdarea request.
        /// </summary>
        private static string[] VMDAREA_346_TBL = new string[] { "VMDULX1", "VMDULY1", "VMDBRX1", "VMDBRY1", "VMDULX2", "VMDULY2", "VMDBRX2", "VMDBRY2", "VMDULX3", "VMDULY3", "VMDBRX3", "VMDBRY3", "VMDULX4", "VMDULY4", "VMDBRX4", "VMDBRY4", "VMDAREA", "VMDAREA2", "VMDAREA3", "VMDAREA4", "VMDSTATUS1", "VMDSTATUS2", "VMDSTATUS3", "VMDSTATUS4", "VMDSENSE", "VMDSENSE2", "VMDSENSE3", "VMDSENSE4", "VMDLIGHTC" };
        private static string[] VMDAREA_PARAM_346_TBL = new string[] { "area1_ulx", "area1_uly", "area1_brx", "area1_bry", "area2_ulx", "area2_uly", "area2_brx", "area2_bry", "area3_ulx", "area3_uly", "area3_brx", "area3_bry", "area4_ulx", "area4_uly", "area4_brx", "area4_bry", "area1_th", "area2_th", "area3_th", "area4_th", "area1_state", "area2_state", "area3_state", "area4_state", "area_sens", "area_sens2", "area_sens3", "area_sens4", "suspend_ld" };

        /// <summary>
        /// Sets the setup file name and the FTP folder. The flag is set only after both
        /// assignments, so if either throws, the finally block disposes the base before the
        /// exception leaves the constructor.
        /// </summary>
        public CamCtrlSF346()
        {
            bool flag = false;
            try
            {
                this.m_NewSetupFileName = "sp306setup.dat";
                this.m_SetupFolerName = @"C:\";
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Uses m_CurSetupFileName as the local save name and passes false as the last argument of
        /// the four-argument overload, which does the download.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            string saveName = this.m_CurSetupFileName;
            return this.DownloadSetupFile(ipAddr, strWinSavePath, saveName, false);
        }

        /// <summary>
        /// Same as the two-argument form, but the caller chooses the save name. Both forms end in
        /// the four-argument overload with false.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return this.DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false);
        }

        protected override void CreateCgiParameterNameTable()
        {
            base.CreateCgiParameterNameTable();
        }

        protected override void CreateUploadCgiSequence()
        {
            base.CreateUploadCgiSequence();
        }

        protected override void CreateDeviceValTableAudioSens()
        {
            base.CreateDeviceValTableAudioSens();
        }

        protected override void CreateDeviceValTableMpegBandwidth()
        {
            base.CreateDeviceValTableMpegBandwidth();
        }

        /// <summary>
        /// Returns 0 and adds no text when property 0x16 is not marked for upload. Otherwise it
        /// sets the CGI name tables for the chosen codec, and the base then builds the MPEG texts
        /// from those tables.
        /// </summary>
        protected override int CreateCgiTextMpeg(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera camera = (PropCamera)deviceProperty;
            if (!camera.UploadTargetFlag[0x16])
            {
                return 0;
            }
            // Value 0 of property 0x16 selects H.264. The tables are switched before the base call
            // so that the texts it builds use the H.264 CGI and parameter names; another codec
            // gets the tables built anew, without an earlier upload's H.264 names.
            int nCodec = (int)camera.GetValue(0x16);
            if (0 == nCodec)
            {
                this.ChangeToMpegH264CGI();
            }
            else
            {
                this.CreateCgiNameTable();
                this.CreateCgiParameterNameTable();
            }
            return base.CreateCgiTextMpeg(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// Applies the same codec switch as CreateCgiTextMpeg before calling
        /// base.CreateCgiTextMpeg2. Calling either method leaves the tables set for the codec it
        /// saw last.
        /// </summary>
        protected override int CreateCgiTextMpeg2(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            PropCamera camera = (PropCamera)deviceProperty;
            if (!camera.UploadTargetFlag[0x16])
            {
                return 0;
            }
            int nCodec = (int)camera.GetValue(0x16);
            if (0 == nCodec)
            {
                this.ChangeToMpegH264CGI();
            }
            else
            {
                this.CreateCgiNameTable();
                this.CreateCgiParameterNameTable();
            }
            return base.CreateCgiTextMpeg2(deviceProperty, ref strCGITexts);
        }

        /// <summary>
        /// Replaces entries 8 and 9 of m_CgiNameTable with set_h264 and set_h264_2. It also points
        /// eight MPEG parameter kinds at h264_ formats, each keeping a {0} slot for the value.
        /// </summary>
        private void ChangeToMpegH264CGI()
        {
            // This overwrites entries in the instance's tables until CreateCgiTextMpeg or
            // CreateCgiTextMpeg2 builds them anew for another codec.
            base.m_CgiNameTable[8] = "set_h264";
            base.m_CgiNameTable[9] = "set_h264_2";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode] = "h264_rtsp_mode={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegRtspMode2] = "h264_rtsp_mode2={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegDeliveryType] = "h264_unimulti={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegQuality] = "h264_quality={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegTransmit] = "h264_transmit={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegResolution] = "h264_resolution={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegBandwidth] = "h264_bandwidth={0}";
            base.m_UploadCgiParmNameTable[eCamParamKinds.CamParmMpegIvop] = "h264_Ivop={0}";
        }

        /// <summary>
        /// Returns 0 and adds no text when property 0x3b is not marked for upload or its value is
        /// false. Otherwise it gathers the area corners, the per-area states and the sensitivity
        /// into one list and adds a single CGIText for the VMD area CGI. That text is added even
        /// when the list is empty, for example when none of the three properties is supported for
        /// camera.ModelNo. Any nonzero CreateCGIParm result is returned at once, and then nothing
        /// is added.
        /// </summary>
        protected override int CreateCgiTextVmdArea(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            string cgiParm = null;
            PropCamera camera = (PropCamera)deviceProperty;
            if (!camera.UploadTargetFlag[0x3b])
            {
                return 0;
            }
            if (!((bool)camera.GetValue(0x3b)))
            {
                return 0;
            }
            cgiParm = null;
            List<string> list = new List<string>();
            // The maximum item count of VMDArea also sets how many VMDState entries are read
            // below. This holds even when VMDArea itself is not supported.
            int maxArea = camera.GetMaximumPropertyItemCount((int)PropCamera.ePropCamera.VMDArea);
            if (true == camera.IsSupportProperty(camera.ModelNo, (int)PropCamera.ePropCamera.VMDArea))
            {
                cgiParm = null;
                if (0 < maxArea)
                {
                    // Areas are read by the zero-based item i - 1 but sent with the one-based
                    // index i. For maxArea 2 with both areas set, this loop adds eight parameters:
                    // ulx, uly, brx and bry for area 1, then the same four for area 2.
                    for (int i = 1; i <= maxArea; i++)
                    {
                        int nRet;
                        object vmdAreaObj = camera.GetValue((int)PropCamera.ePropCamera.VMDArea, i - 1);
                        // A null area is skipped and sends no corners. The areas after it keep
                        // their own index.
                        if (null != vmdAreaObj)
                        {
                            AlarmVmdArea area = (AlarmVmdArea)vmdAreaObj;
                            Point posTopLeft = area.PosTopLeft;
                            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdAreaUlx, DeviceCtrl.eValueKinds.eValNumeric, i, posTopLeft.X, ref cgiParm)))
                            {
                                return nRet;
                            }
                            list.Add(cgiParm);
                            // The same Point local is reloaded before each call and holds
                            // PosBottomRight for the last two. Only its X or Y is passed each
                            // time.
                            posTopLeft = area.PosTopLeft;
                            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdAreaUly, DeviceCtrl.eValueKinds.eValNumeric, i, posTopLeft.Y, ref cgiParm)))
                            {
                                return nRet;
                            }
                            list.Add(cgiParm);
                            posTopLeft = area.PosBottomRight;
                            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdAreaBrx, DeviceCtrl.eValueKinds.eValNumeric, i, posTopLeft.X, ref cgiParm)))
                            {
                                return nRet;
                            }
                            list.Add(cgiParm);
                            posTopLeft = area.PosBottomRight;
                            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdAreaBry, DeviceCtrl.eValueKinds.eValNumeric, i, posTopLeft.Y, ref cgiParm)))
                            {
                                return nRet;
                            }
                            list.Add(cgiParm);
                        }
                    }
                }
            }
            if (true == camera.IsSupportProperty(camera.ModelNo, (int)PropCamera.ePropCamera.VMDState))
            {
                cgiParm = null;
                // States are read by the zero-based iIdx and sent as iIdx + 1, with each bool sent
                // as 1 or 0. A null state is skipped. The do-while sits inside the maxArea check,
                // so with maxArea 0 no state is read.
                int iIdx = 0;
                if (0 < maxArea)
                {
                    do
                    {
                        object vmdStateObj = camera.GetValue((int)PropCamera.ePropCamera.VMDState, iIdx);
                        if (null != vmdStateObj)
                        {
                            int nRet;
                            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdState, DeviceCtrl.eValueKinds.eValNumeric, iIdx + 1, ((bool)vmdStateObj) ? 1 : 0, ref cgiParm)))
                            {
                                return nRet;
                            }
                            list.Add(cgiParm);
                        }
                        iIdx++;
                    }
                    while (iIdx < maxArea);
                }
                // Sensitivity is sent only when VMDState is also supported, and only
                // item 0 is read.
                if (true == camera.IsSupportProperty(camera.ModelNo, (int)PropCamera.ePropCamera.VMDDetectSensitive))
                {
                    object sensitivityObj = camera.GetValue((int)PropCamera.ePropCamera.VMDDetectSensitive, 0);
                    if (null != sensitivityObj)
                    {
                        int nRet;
                        cgiParm = null;
                        // This CreateCGIParm overload takes no value kind or index, unlike the
                        // area and state calls.
                        if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmVmdDetectSensitive, (int)sensitivityObj, ref cgiParm)))
                        {
                            return nRet;
                        }
                        list.Add(cgiParm);
                    }
                }
            }

            // CombainCGIParms joins the parameters in the order areas, states, sensitivity.
            // Continuing the maxArea 2 example with both states and the sensitivity set, the text
            // carries 11 parameters.
            CGIText item = new CGIText();
            item.CGIName = base.GetCgiName(eCGIKinds.CamCgiVmdArea);
            item.CGIParm = CombainCGIParms(list);
            strCGITexts.Add(item);
            return 0;
        }

        protected override void CreateDeviceValTableJpegResolution()
        {
            base.CreateDeviceValTableJpegResolution();
        }

        /// <summary>
        /// Maps each framerate index from 0 to 7 to the string sent for it; for example, index 3
        /// gives "7.5". The table replaces any entry already stored under the same key instead of
        /// calling Add, which would throw on a duplicate key.
        /// </summary>
        protected override void CreateDeviceValTableMpegFramerate()
        {
            Dictionary<int, object> dic = new Dictionary<int, object>();
            dic.Add(0, "1");
            dic.Add(1, "3");
            dic.Add(2, "5");
            dic.Add(3, "7.5");
            dic.Add(4, "10");
            dic.Add(5, "15");
            dic.Add(6, "20");
            dic.Add(7, "30");
            if (true == base.m_DeviceValTable.ContainsKey((int)eCamParamKinds.CamParmMpegFramerate))
            {
                base.m_DeviceValTable[(int)eCamParamKinds.CamParmMpegFramerate] = dic;
            }
            else
            {
                base.m_DeviceValTable.Add((int)eCamParamKinds.CamParmMpegFramerate, dic);
            }
        }

        protected override void CreateDeviceValTableMpegResolution()
        {
            base.CreateDeviceValTableMpegResolution();
        }

        /// <summary>
        /// Stores under key 15 a table with two entries that map 0 and 1 to themselves, replacing
        /// any earlier table under that key.
        /// </summary>
        protected override void CreateDeviceValTableMpegTransmissionPriority()
        {
            Dictionary<int, object> dic = new Dictionary<int, object>();
            dic.Add(0, 0);
            dic.Add(1, 1);
            if (true == base.m_DeviceValTable.ContainsKey(15))
            {
                base.m_DeviceValTable[15] = dic;
            }
            else
            {
                base.m_DeviceValTable.Add(15, dic);
            }
        }

        protected override void CreateDeviceValTableVmdDetectSensitive()
        {
            base.CreateDeviceValTableVmdDetectSensitive();
        }

        /// <summary>
        /// Returns 0 and adds no text when property 0x15 is not marked for upload or is not
        /// supported. It reads the current image selection from /cgi-bin/setdata and returns 0 with
        /// no text when that value already begins with the requested mode, ignoring case: value 0
        /// is checked against "1.3m" and 1 against "3m". For value 1 it then reads four camera
        /// pages. It returns 0x10 when a needed variable is missing, and 0x11 when a page reports
        /// resolution 320 with its feature on, or priority 1 with a jpeg kind. An HTTP failure
        /// throws AdminConsoleException with the status code.
        /// </summary>
        protected override int CreateCgiTextJpegImageCaptureMode(SADeviceProperty deviceProperty, ref List<CGIText> strCGITexts)
        {
            int nRet;
            string cgiParm = null;
            PropCamera camera = (PropCamera)deviceProperty;
            if (!camera.UploadTargetFlag[0x15])
            {
                return 0;
            }
            if (!camera.IsSupportProperty(camera.ModelNo, 0x15))
            {
                return 0;
            }
            int num2 = (int)camera.GetValue(0x15);
            // This request and the ones below go through base.eq, not through a new ProtocolHttp
            // like the ones the upload methods build.
            WebResult webResult = base.eq.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.Text);
            if (!base.eq.IsSuccess(webResult.StatusCode))
            {
                throw new AdminConsoleException(webResult.StatusCode);
            }
            string responseString = webResult.ResponseString;
            string keyword = "IMAGESELECT,\"";
            // GetKeywordString is called with true. Its result is compared with the requested mode
            // only when it is not null or empty, so without it the already-set shortcut is skipped
            // and the checks go on.
            string keywordString = GetKeywordString(keyword, responseString, true);
            if (!string.IsNullOrEmpty(keywordString))
            {
                string dispStr = string.Empty;
                if (0 == num2)
                {
                    dispStr = "1.3m";
                }
                else if (1 == num2)
                {
                    dispStr = "3m";
                }
                if (0 == keywordString.IndexOf(dispStr, StringComparison.CurrentCultureIgnoreCase))
                {
                    return 0;
                }
            }
            // Each page check below follows one pattern. It reads a variable from the page and
            // returns 0x10 if it is missing, then strips semicolons and double quotes. When the
            // flag equals 1, it reads a second variable that decides whether to return 0x11.
            if (1 == num2)
            {
                string kIND;
                string upload_kBaud = string.Empty;
                // SD card page: when giUseSd is 1 and gsSdMode contains "local", an sResolution of
                // 320 returns 0x11. Any other mode skips the resolution read.
                WebResult http3 = base.eq.HttpGet("/admin/setup_sdcard.html", StdProtocolCommon.ResponseTypes.Text);
                ProtocolHttp http4 = base.eq;
                if (!http4.IsSuccess(http3.StatusCode))
                {
                    throw new AdminConsoleException(http3.StatusCode);
                }
                upload_kBaud = this.FindKeywordByHtmlText(http3.ResponseString, "var giUseSd =");
                if (true == string.IsNullOrEmpty(upload_kBaud))
                {
                    return 0x10;
                }
                upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                nRet = 0;
                // If parsing fails, nRet stays 0 and the feature is treated as off.
                int.TryParse(upload_kBaud, out nRet);
                if (1 == nRet)
                {
                    upload_kBaud = this.FindKeywordByHtmlText(http3.ResponseString, "var gsSdMode =");
                    if (true == string.IsNullOrEmpty(upload_kBaud))
                    {
                        return 0x10;
                    }
                    if (0 <= upload_kBaud.IndexOf("local", StringComparison.CurrentCultureIgnoreCase))
                    {
                        upload_kBaud = this.FindKeywordByHtmlText(http3.ResponseString, "var sResolution =");
                        if (true == string.IsNullOrEmpty(upload_kBaud))
                        {
                            return 0x10;
                        }
                        upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                        upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                        nRet = 0;
                        int.TryParse(upload_kBaud, out nRet);
                        if (320 == nRet)
                        {
                            return 0x11;
                        }
                    }
                }
                // Timer FTP page: an iTimerCtr of 1 together with an iResolution of 320 returns
                // 0x11.
                WebResult http5 = base.eq.HttpGet("/admin/setup_tcftp.html", StdProtocolCommon.ResponseTypes.Text);
                ProtocolHttp http6 = base.eq;
                if (!http6.IsSuccess(http5.StatusCode))
                {
                    throw new AdminConsoleException(http5.StatusCode);
                }
                upload_kBaud = this.FindKeywordByHtmlText(http5.ResponseString, "var iTimerCtr =");
                if (true == string.IsNullOrEmpty(upload_kBaud))
                {
                    return 0x10;
                }
                upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                nRet = 0;
                int.TryParse(upload_kBaud, out nRet);
                if (1 == nRet)
                {
                    upload_kBaud = this.FindKeywordByHtmlText(http5.ResponseString, "var iResolution =");
                    if (true == string.IsNullOrEmpty(upload_kBaud))
                    {
                        return 0x10;
                    }
                    upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                    upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                    nRet = 0;
                    int.TryParse(upload_kBaud, out nRet);
                    if (320 == nRet)
                    {
                        return 0x11;
                    }
                }
                // Alarm CGI: an iFtpAlarm of 1 together with an sResolution of 320 returns 0x11.
                WebResult http7 = base.eq.HttpGet("/cgi-bin/get_alarm", StdProtocolCommon.ResponseTypes.Text);
                ProtocolHttp http8 = base.eq;
                if (!http8.IsSuccess(http7.StatusCode))
                {
                    throw new AdminConsoleException(http7.StatusCode);
                }
                upload_kBaud = this.FindKeywordByHtmlText(http7.ResponseString, "var iFtpAlarm =");
                if (true == string.IsNullOrEmpty(upload_kBaud))
                {
                    return 0x10;
                }
                upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                nRet = 0;
                int.TryParse(upload_kBaud, out nRet);
                if (1 == nRet)
                {
                    upload_kBaud = this.FindKeywordByHtmlText(http7.ResponseString, "var sResolution =");
                    if (true == string.IsNullOrEmpty(upload_kBaud))
                    {
                        return 0x10;
                    }
                    upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                    upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                    nRet = 0;
                    int.TryParse(upload_kBaud, out nRet);
                    if (320 == nRet)
                    {
                        return 0x11;
                    }
                }
                // System page: an sPriority of 1 together with an skind containing "jpeg" returns
                // 0x11. Here the kind text is searched as found, without stripping semicolons or
                // quotes.
                WebResult http9 = base.eq.HttpGet("/admin/setup_system.html", StdProtocolCommon.ResponseTypes.Text);
                ProtocolHttp http10 = base.eq;
                if (!http10.IsSuccess(http9.StatusCode))
                {
                    throw new AdminConsoleException(http9.StatusCode);
                }
                upload_kBaud = this.FindKeywordByHtmlText(http9.ResponseString, "var sPriority =");
                if (true == string.IsNullOrEmpty(upload_kBaud))
                {
                    return 0x10;
                }
                upload_kBaud = upload_kBaud.Replace(";", string.Empty);
                upload_kBaud = upload_kBaud.Replace("\"", string.Empty);
                nRet = 0;
                int.TryParse(upload_kBaud, out nRet);
                if (1 == nRet)
                {
                    kIND = this.FindKeywordByHtmlText(http9.ResponseString, "var skind =");
                    if (true == string.IsNullOrEmpty(kIND))
                    {
                        return 0x10;
                    }
                    if (0 <= kIND.IndexOf("jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return 0x11;
                    }
                }
            }
            // The JPEG resolution is set to value 1 whichever mode was requested. Its text goes
            // into the list before the capture-mode text.
            cgiParm = string.Empty;
            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmJpegResolution, 1, ref cgiParm)))
            {
                return nRet;
            }
            CGIText item = new CGIText();
            item.CGIName = base.GetCgiName(eCGIKinds.CamCgiJpeg);
            item.CGIParm = cgiParm;
            strCGITexts.Add(item);
            cgiParm = string.Empty;
            if (0 != (nRet = base.CreateCGIParm(eCamParamKinds.CamParmJpegImageCaptureMode, num2, ref cgiParm)))
            {
                return nRet;
            }
            item = new CGIText();
            item.CGIName = base.GetCgiName(eCGIKinds.CamCgiImageCaptureMode);
            item.CGIParm = cgiParm;
            strCGITexts.Add(item);
            return 0;
        }

        /// <summary>
        /// Sends no request. All four out arrays are set to null and the success code is returned,
        /// and the timing line is still written in finally.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            int nRet = default;
            DateTime now = DateTime.Now;
            try
            {
                addData = null;
                sizeData = null;
                resData = null;
                numData = null;
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception)
            {
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception2)
            {
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138f, 0x138a);
            }
            finally
            {
                // The debug line reports the seconds since the method started and OK or NG
                // depending on DeviceCtrl.IsSuccess(nRet).
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】カメラ部データ取得: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Downloads the FTP setting entry from the camera into strWinSavePath. When camNwInfo is
        /// null, it fetches the network info itself and, if the camera does not allow FTP, opens
        /// the FTP port first. The finally block closes the port again only in that case, and only
        /// if m_OpenedPortStateArry[1] is set; a caller that passes camNwInfo handles the port
        /// itself. Errors are logged and returned as codes rather than thrown.
        /// </summary>
        protected override int GetFTPInfo(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, CamNetworkInfo camNwInfo)
        {
            int nRet = default;
            ProtocolFtpExt ext = null;
            LogInfoFtp ftp = null;
            int[] validFTPDLResults = null;
            ProtocolHttp http = new ProtocolHttp(ipAddr, base.m_nHttpPortNo, base.m_strAdminUserName, base.m_strAdminPassword);
            string strWorkParam = null;
            int[] numArray = null;
            string strFileNameForDownload = null;
            string strSaveName = null;
            AdminConsoleException exception = null;
            Exception exception2 = null;
            ext = null;
            bool canAccessFtp = false;
            DateTime now = DateTime.Now;
            try
            {
                // The FTP entry is fixed here. Its properties, read below, decide whether to
                // change directory and whether a folder or a single file is fetched.
                ftp = new LogInfoFtp(LogInfoFtp.UnitTypes.File, @"C:\", ".", "system.cfg", "C_Drive");
                strWorkParam = strWinSavePath;
                // The save folder is created if it is missing, before any network step, so it
                // exists even when the download later fails.
                if (!Directory.Exists(strWinSavePath))
                {
                    Directory.CreateDirectory(strWinSavePath);
                }
                if (camNwInfo == null)
                {
                    // canAccessFtp records that this call fetched the network info, not whether
                    // FTP is reachable. The finally block uses it to decide whether to close the
                    // port.
                    canAccessFtp = true;
                    camNwInfo = new CamNetworkInfo();
                    int errCode = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(errCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1b87, errCode));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        errCode = base.OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(errCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1393, errCode));
                        }
                    }
                }
                ext = new ProtocolFtpExt(ipAddr, FtpPortNo, AdminUserName, AdminPassword);
                nRet = ext.Connect();
                if (!ext.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1391, nRet));
                }
                // Reply 550 is the one FTP result accepted here. It is tolerated on the directory
                // change and passed to DownloadFtpFolder as an allowed result.
                validFTPDLResults = new int[] { 550 };
                numArray = validFTPDLResults;
                if (!(string.IsNullOrEmpty(ftp.DriveName) || ("." == ftp.DriveName)))
                {
                    nRet = ext.ChangeDirectory(ftp.DriveName);
                    if (!ext.IsSuccess(nRet))
                    {
                        if (550 != nRet)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1395, nRet));
                        }
                        ext.Disconnect();
                    }
                }
                if (LogInfoFtp.UnitTypes.Folder == ftp.UnitType)
                {
                    nRet = this.DownloadFtpFolder(ext, ftp.FolderName, Path.Combine(strWinSavePath, ftp.SaveFolderName), validFTPDLResults);
                    // A failure whose detail part is 0x226 is accepted and does not stop the
                    // method. Any other failure is thrown and becomes the returned code.
                    if (!DeviceCtrl.IsSuccess(nRet) && (0x226 != DeviceCtrl.GetDllErrDetail(nRet)))
                    {
                        throw new AdminConsoleException(nRet);
                    }
                }
                else
                {
                    // The remote file name is used as is. The local copy is named
                    // strWinSaveFileName with .dat appended, so "cam01" gives
                    // strWinSavePath\cam01.dat.
                    strFileNameForDownload = string.Format("{0}", ftp.FileName);
                    strSaveName = string.Format("{0}.dat", strWinSaveFileName);
                    nRet = ext.DownloadFile(strFileNameForDownload, Path.Combine(strWinSavePath, strSaveName));
                    if (!ext.IsSuccess(nRet) && (0x226 != DeviceCtrl.GetDllErrDetail(nRet)))
                    {
                        throw new AdminConsoleException(nRet);
                    }
                }
                ext.Disconnect();
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception3)
            {
                exception = exception3;
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception4)
            {
                exception2 = exception4;
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138f, 0x138a);
            }
            finally
            {
                // Disconnects the FTP session if any path, including a thrown error, left it open.
                if ((null != ext) && (true == ext.IsConnected))
                {
                    ext.Disconnect();
                }
                // A failed port close overwrites nRet with a 0x1394 code even when the download
                // succeeded. The return statement reads nRet after this block, so the new code is
                // the one returned.
                if ((((true == canAccessFtp) && (null != camNwInfo)) && !camNwInfo.CanAccessFtp) && (true == base.m_OpenedPortStateArry[1]))
                {
                    int num2 = base.ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    if (!DeviceCtrl.IsSuccess(num2))
                    {
                        nRet = DeviceCtrl.MakeDllRetCode(0x1394, num2);
                    }
                }
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】FTPサーバー設定情報取得: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Fetches the mask settings page and appends its sMaskArea value to resData as the UTF-8
        /// text CGI_IMAGE_ADJUST_MASKAREA,&lt;value&gt;. resData must already be an array: its
        /// bytes stay in front and the new bytes follow, so repeated calls keep adding entries.
        /// </summary>
        protected override int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData)
        {
            int nRet = default;
            int index = 0;
            Encoding utf8 = Encoding.UTF8;
            byte[] bytes = null;
            byte[] sourceArray = null;
            DateTime now = DateTime.Now;
            try
            {
                int num5;
                ProtocolHttp http = new ProtocolHttp(ipAddr, base.m_nHttpPortNo, base.m_strAdminUserName, base.m_strAdminPassword);
                // mask=start is sent as a GET query. A non-success status is thrown with a 0x138f
                // code that carries the status.
                WebResult result = http.HttpGet("/cgi-bin/image_adjust?mask=start", StdProtocolCommon.ResponseTypes.Text);
                if (!http.IsSuccess(result.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x138f, result.StatusCode));
                }
                string s = string.Copy(result.ResponseString);
                index = 0;
                utf8 = Encoding.UTF8;
                index = s.IndexOf("var sMaskArea=", 0);
                // 14 is the length of "var sMaskArea=", so the value starts right after the equals
                // sign and runs to the next semicolon. For var sMaskArea="0101"; the value is
                // "0101" with its quotes, which gives the KEY,"value" shape that
                // Setdata1ParamToUpload parses.
                int startIndex = index + 14;
                int count = s.IndexOf(";", startIndex) - startIndex;
                string str3 = s.Substring(startIndex, count);
                string str = string.Format("CGI_IMAGE_ADJUST_MASKAREA,{0}", str3);
                // The buffer sized by GetByteCount is replaced by the array from GetBytes. The two
                // loops below then copy the old bytes and the new bytes into an array of the
                // combined length.
                bytes = new byte[utf8.GetByteCount(str)];
                bytes = utf8.GetBytes(str);
                sourceArray = new byte[resData.Length + bytes.Length];
                for (num5 = 0; num5 < resData.Length; num5++)
                {
                    sourceArray[num5] = resData[num5];
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    sourceArray[resData.Length + i] = bytes[i];
                }
                resData = sourceArray;
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception)
            {
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception2)
            {
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138f, 0x138a);
            }
            finally
            {
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2のマスク値データ取得: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Parses a setup text of KEY,"value" lines into parallel arrays of HTTP method, CGI path
        /// and parameter string for UploadSetdata1. Keys are grouped into image adjustment, mask,
        /// privacy zones, CLBW and VMD areas, and each group adds its own requests in that order.
        /// Each request added here uses method 1. The out arrays are assigned only when at least
        /// one group added requests; otherwise the caller's arrays stay as passed.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = default;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int index = 0;
            List<string> list = new List<string>();
            List<int> list2 = new List<int>();
            List<string> list3 = new List<string>();
            List<string> list4 = new List<string>();
            AdminConsoleException exception = null;
            Exception exception2 = null;
            DateTime now = DateTime.Now;
            try
            {
                string str = null;
                string str2 = null;
                string str3 = null;
                string str4 = null;
                string str5 = null;
                string str6 = null;
                string str7 = null;
                string str8 = null;
                string str9 = null;
                string str10 = null;
                string str11 = null;
                // Every key uses the same value rule. num3 skips the key, its comma and the
                // opening quote, and num4 ends the value two characters before the next newline,
                // dropping the closing quote and the character before the newline. Example: for
                // WDR,"ON" followed by \r\n at the start of the text, num3 is 5, the newline is at
                // 9, and num4 = 9 - 5 - 2 = 2, giving "ON". With no newline left, num4 falls back
                // to the distance to the next double quote.
                for (index = 0; index < IMAGE_ADJUST_346_TBL.Length; index++)
                {
                    num2 = 0;
                    num3 = 0;
                    num4 = 0;
                    // BW, is matched only at the start of the text or right after a newline, so
                    // the same letters inside another key such as CLBW, are passed over, and each
                    // miss moves the search one character on. Because the comma is part of the
                    // key, num3 adds only 1, for the quote. Example: in X\nBW,"1"\r\n the key is
                    // at 2, num3 is 6, the newline is at 9, and the value is "1".
                    if ("BW," == IMAGE_ADJUST_346_TBL[index])
                    {
                        while (num2 <= strSetData.Length)
                        {
                            num2 = strSetData.IndexOf(IMAGE_ADJUST_346_TBL[index], num2);
                            if (0 > num2)
                            {
                                break;
                            }
                            str6 = (0 == num2) ? "\n" : strSetData.Substring(num2 - 1, 1);
                            if ("\n" == str6)
                            {
                                num3 = (num2 + IMAGE_ADJUST_346_TBL[index].Length) + 1;
                                num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                                if (0 > num4)
                                {
                                    num4 = strSetData.IndexOf("\"", num3) - num3;
                                }
                                str10 = strSetData.Substring(num3, num4);
                                list.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_346_TBL[index], str10));
                                break;
                            }
                            num2++;
                        }
                        continue;
                    }
                    // Every other key uses its first occurrence anywhere in the text, with no
                    // line-start check.
                    num2 = strSetData.IndexOf(IMAGE_ADJUST_346_TBL[index], 0);
                    if (0 <= num2)
                    {
                        num3 = (num2 + IMAGE_ADJUST_346_TBL[index].Length) + 2;
                        num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                        // If neither a newline nor a quote follows, num4 is negative and Substring
                        // throws. The general catch then returns the 0x138e/0x138a code.
                        if (0 > num4)
                        {
                            num4 = strSetData.IndexOf("\"", num3) - num3;
                        }
                        str8 = strSetData.Substring(num3, num4);
                        list.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_346_TBL[index], str8));
                    }
                }
                if (0 < list.Count)
                {
                    // nRet counts the request groups built. It is only used to decide whether the
                    // out arrays are assigned, and is then overwritten with the result code.
                    nRet++;
                    // The image-adjust group becomes three requests: get_camdetail with
                    // picture=detail, then image_adjust twice with the same joined parameters.
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/get_camdetail", new object[0]));
                    list4.Add(string.Format("picture=detail", new object[0]));
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/image_adjust", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/image_adjust", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    // Clearing lets the same list collect the next group's parameters.
                    list.Clear();
                }
                for (index = 0; index < IMAGE_ADJUST_346_TBL2.Length; index++)
                {
                    int num6;
                    num2 = 0;
                    num3 = 0;
                    num4 = 0;
                    if ("CGI_IMAGE_ADJUST_MASKAREA" == IMAGE_ADJUST_346_TBL2[index])
                    {
                        num2 = strSetData.IndexOf(IMAGE_ADJUST_346_TBL2[index], 0);
                        if (0 <= num2)
                        {
                            num3 = (num2 + IMAGE_ADJUST_346_TBL2[index].Length) + 2;
                            num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                            if (0 > num4)
                            {
                                num4 = strSetData.IndexOf("\"", num3) - num3;
                            }
                            str5 = strSetData.Substring(num3, num4);
                            StringBuilder builder = new StringBuilder();
                            // A 48-character value is packed eight characters at a time into one
                            // byte, with the first character as the highest bit, giving 12 hex
                            // digits. Example: "11000000" yields 0xC0, which is written "c0" and
                            // upper-cased below to "C0". Characters that do not parse as digits
                            // add nothing, and a value of any other length sends twelve zeros.
                            if (str5.Length == 0x30)
                            {
                                for (num6 = 0; num6 < str5.Length; num6 += 8)
                                {
                                    int num7 = 0;
                                    int num8 = 7;
                                    for (int i = 0; i < 8; i++)
                                    {
                                        str9 = str5.Substring(i + num6, 1);
                                        if (int.TryParse(str9, out int num10))
                                        {
                                            num7 = (num10 << (num8 & 0x1f)) + num7;
                                        }
                                        num8--;
                                    }
                                    builder.Append(string.Format(null, "{0:x2}", new object[] { num7 }));
                                }
                            }
                            else
                            {
                                builder.Append("000000000000");
                            }
                            str2 = builder.ToString();
                            str2 = str2.ToUpper();
                            list.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_346_TBL2[index], str2));
                        }
                        continue;
                    }
                    num2 = strSetData.IndexOf(IMAGE_ADJUST_346_TBL2[index], 0);
                    if (0 <= num2)
                    {
                        num3 = (num2 + IMAGE_ADJUST_346_TBL2[index].Length) + 2;
                        num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                        if (0 > num4)
                        {
                            num4 = strSetData.IndexOf("\"", num3) - num3;
                        }
                        str3 = strSetData.Substring(num3, num4);
                        str3 = str3.ToUpper();
                        list.Add(string.Format("{0}={1}", IMAGE_ADJUST_PARAM_346_TBL2[index], str3));
                    }
                }
                // The mask group follows the image-adjust group and uses the same three-request
                // pattern: get_camdetail, then image_adjust twice.
                if (0 < list.Count)
                {
                    nRet++;
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/get_camdetail", new object[0]));
                    list4.Add(string.Format("picture=detail", new object[0]));
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/image_adjust", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/image_adjust", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    list.Clear();
                }
                for (index = 0; index < PRIVACYMODE_346_TBL.Length; index++)
                {
                    num2 = 0;
                    num3 = 0;
                    num4 = 0;
                    num2 = strSetData.IndexOf(PRIVACYMODE_346_TBL[index], 0);
                    if (0 <= num2)
                    {
                        num3 = (num2 + PRIVACYMODE_346_TBL[index].Length) + 2;
                        num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                        if (0 > num4)
                        {
                            num4 = strSetData.IndexOf("\"", num3) - num3;
                        }
                        str11 = strSetData.Substring(num3, num4);
                        list.Add(string.Format("{0}={1}", PRIVACYMODE_PARAM_346_TBL[index], str11));
                    }
                }
                // All privacy values found go into one privacymode request. If none is found, no
                // request is added.
                if (0 < list.Count)
                {
                    nRet++;
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/privacymode", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    list.Clear();
                }
                num2 = 0;
                // CLBW uses its first occurrence anywhere in the text. Offset 6 skips CLBW, the
                // comma and the quote, and a found value adds a back_focus request with
                // cl_bw=<value>.
                num2 = strSetData.IndexOf("CLBW", 0);
                if (0 <= num2)
                {
                    num3 = num2 + 6;
                    num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                    if (0 > num4)
                    {
                        num4 = strSetData.IndexOf("\"", num3) - num3;
                    }
                    str7 = strSetData.Substring(num3, num4);
                    nRet++;
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/back_focus", new object[0]));
                    list4.Add(string.Format("cl_bw={0}", str7));
                }
                for (index = 0; index < VMDAREA_346_TBL.Length; index++)
                {
                    num2 = 0;
                    num3 = 0;
                    num4 = 0;
                    num2 = strSetData.IndexOf(VMDAREA_346_TBL[index], 0);
                    if (0 <= num2)
                    {
                        num3 = (num2 + VMDAREA_346_TBL[index].Length) + 2;
                        num4 = strSetData.IndexOf("\n", num3) + (-2 - num3);
                        if (0 > num4)
                        {
                            num4 = strSetData.IndexOf("\"", num3) - num3;
                        }
                        // An empty quoted value makes num4 0. It is then set to 2, so the two
                        // characters starting at num3 are sent instead.
                        if (0 == num4)
                        {
                            num4 = 2;
                        }
                        str4 = strSetData.Substring(num3, num4);
                        list.Add(string.Format("{0}={1}", VMDAREA_PARAM_346_TBL[index], str4));
                    }
                }
                if (0 < list.Count)
                {
                    nRet++;
                    list2.Add(1);
                    list3.Add(string.Format("/cgi-bin/set_vmdarea", new object[0]));
                    list4.Add(base.CombainCGIParms(list));
                    list.Clear();
                }
                if (0 < nRet)
                {
                    iCGIhttpMethod = list2.ToArray();
                    strCGIName = list3.ToArray();
                    strCGIParm = list4.ToArray();
                }
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception3)
            {
                exception = exception3;
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception4)
            {
                exception2 = exception4;
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138e, 0x138a);
            }
            finally
            {
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1パラメータ設定: {0}秒 結果:{1}", span.TotalSeconds, szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Parses the BWC and SPEED keys of a setup text into parallel request arrays for
        /// UploadSetdata2, plus a reboot flag for each request. BWC gives a set_bandwidth request
        /// that needs no reboot. SPEED gives a network request flagged for reboot, added only when
        /// its value differs from camNwInfo.GetNetworkSpeed. The out arrays are assigned only when
        /// at least one request was built.
        /// </summary>
        protected override int Setdata2ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm, ref bool[] breboot, CamNetworkInfo camNwInfo)
        {
            int nRet = default;
            int num2 = 0;
            List<int> list = new List<int>();
            int index = 0;
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            List<bool> list4 = new List<bool>();
            DateTime now = DateTime.Now;
            try
            {
                string str2;
                // BWC is accepted only at the start of the text or after a newline. A match
                // elsewhere makes the loop step one past it and search again, and only the first
                // line-start match is used. Offset 5 skips BWC, the comma and the opening quote;
                // the end of the value follows the rule used in Setdata1ParamToUpload.
                for (index = 0; index <= strSetData.Length; index++)
                {
                    index = strSetData.IndexOf("BWC", index);
                    if (0 > index)
                    {
                        break;
                    }
                    if ((0 == index) || ("\n" == strSetData.Substring(index - 1, 1)))
                    {
                        int length = index + 5;
                        int num3 = strSetData.IndexOf("\n", length) + (-2 - length);
                        if (0 > num3)
                        {
                            num3 = strSetData.IndexOf("\"", length) - length;
                        }
                        string str = strSetData.Substring(length, num3);
                        num2++;
                        list.Add(1);
                        list2.Add(string.Format("/cgi-bin/set_bandwidth", new object[0]));
                        list3.Add(string.Format("bandwidth={0}", str));
                        list4.Add(false);
                        break;
                    }
                }
                index = 0;
                // SPEED uses its first occurrence anywhere in the text, and offset 7 skips SPEED,
                // the comma and the quote. camNwInfo must not be null when SPEED is present,
                // because GetNetworkSpeed is read from it; a null one ends in the general catch
                // with the 0x138e/0x138a code.
                index = strSetData.IndexOf("SPEED", 0);
                if (0 <= index)
                {
                    int startIndex = index + 7;
                    int count = strSetData.IndexOf("\n", startIndex) + (-2 - startIndex);
                    if (0 > count)
                    {
                        count = strSetData.IndexOf("\"", startIndex) - startIndex;
                    }
                    str2 = strSetData.Substring(startIndex, count);
                    if (str2 != camNwInfo.GetNetworkSpeed)
                    {
                        num2++;
                        list.Add(1);
                        list2.Add(string.Format("/cgi-bin/network", new object[0]));
                        list3.Add(string.Format("speed={0}", str2));
                        list4.Add(true);
                    }
                }
                if (0 < num2)
                {
                    iCGIhttpMethod = list.ToArray();
                    strCGIName = list2.ToArray();
                    strCGIParm = list3.ToArray();
                    breboot = list4.ToArray();
                }
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception)
            {
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception2)
            {
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138e, 0x138a);
            }
            finally
            {
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2パラメータ設定: {0}秒 結果:{1}", span.TotalSeconds, szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Writes getsyscfgData to a local setup file under
        /// SharedInstance.DataPath\&lt;address&gt;, uploads it by FTP into m_SetupFolerName as
        /// NewSetupFileName, then waits for the camera to reboot. The local file is written only
        /// when it does not exist yet, so an existing file of that name is uploaded as it is, and
        /// null data gives an empty file. When camNwInfo is null, the port is handled as in
        /// GetFTPInfo.
        /// </summary>
        public override int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo)
        {
            int nRet = default;
            ProtocolFtpExt ext = null;
            string path = null;
            string strSetupFileName = null;
            int nRetCode = 0;
            FileStream stream = null;
            int[] validFTPDLResults = null;
            AdminConsoleException exception = null;
            Exception exception2 = null;
            ext = null;
            string str3 = null;
            string str4 = null;
            validFTPDLResults = null;
            bool bFetchedNwInfo = false;
            ProtocolHttp http = new ProtocolHttp(ipAddr, base.m_nHttpPortNo, base.m_strAdminUserName, base.m_strAdminPassword);
            path = string.Empty;
            strSetupFileName = string.Empty;
            nRetCode = 0;
            stream = null;
            DateTime now = DateTime.Now;
            try
            {
                // The folder is named after the address text that ConvertIp produces, so each
                // camera gets its own folder under the data path.
                path = string.Format(SharedInstance.DataPath + @"\" + ConvertIp.ToString(ipAddr.GetAddressBytes()), new object[0]);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                strSetupFileName = path + string.Format("\\" + this.NewSetupFileName, new object[0]);
                if (!File.Exists(strSetupFileName))
                {
                    stream = new FileStream(strSetupFileName, FileMode.Create, FileAccess.ReadWrite);
                    if (null != getsyscfgData)
                    {
                        // Bytes are written one at a time with WriteByte. nRetCode serves as the
                        // loop index here and is overwritten below.
                        for (nRetCode = 0; nRetCode < getsyscfgData.Length; nRetCode++)
                        {
                            stream.WriteByte(getsyscfgData[nRetCode]);
                        }
                    }
                    stream.Close();
                }
                if (camNwInfo == null)
                {
                    bFetchedNwInfo = true;
                    camNwInfo = new CamNetworkInfo();
                    nRetCode = camNwInfo.DownloadNetworkInfo(http);
                    if (!DeviceCtrl.IsSuccess(nRetCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1b87, nRetCode));
                    }
                    if (!camNwInfo.CanAccessFtp)
                    {
                        nRetCode = base.OpenPort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                        if (!DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1393, nRetCode));
                        }
                    }
                }
                ext = new ProtocolFtpExt(ipAddr, this.FtpPortNo, this.AdminUserName, this.AdminPassword);
                nRetCode = ext.Connect();
                if (!ext.IsSuccess(nRetCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1391, nRetCode));
                }
                validFTPDLResults = new int[] { 550 };
                // The directory comes from the constructor, which sets C:\ for this class.
                nRetCode = ext.ChangeDirectory(this.m_SetupFolerName);
                if (!ext.IsSuccess(nRetCode))
                {
                    if (550 != nRetCode)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(0x1395, nRetCode));
                    }
                    ext.Disconnect();
                }
                // On upload failure, the method logs the address and the FTP result, disconnects,
                // closes the FTP port when the camera does not allow FTP, and returns a 0x1b86
                // code. That value is fixed when return runs, so assignments to nRet in finally do
                // not change it, but the cleanup of the local file there still happens.
                nRetCode = ext.UploadFile(strSetupFileName, this.NewSetupFileName);
                if (!ext.IsSuccess(nRetCode))
                {
                    object[] args = new object[] { ConvertIp.ToString(ipAddr.GetAddressBytes()), nRetCode };
                    SharedInstance.AppLog.Write(string.Format(null, "Err: Upload the setup file. IP:{0:s} ret:={1:d}", args));
                    ext.Disconnect();
                    if (!camNwInfo.CanAccessFtp)
                    {
                        base.ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    }
                    return DeviceCtrl.MakeDllRetCode(0x1b86, nRetCode);
                }
                else
                {
                    ext.Disconnect();
                    // In this class, WaitForReboot sleeps up to 60 seconds and then runs the base
                    // wait before success is set.
                    this.WaitForReboot();
                    nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
                }
            }
            catch (AdminConsoleException exception3)
            {
                exception = exception3;
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception4)
            {
                exception2 = exception4;
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138e, 0x138a);
            }
            finally
            {
                if ((null != ext) && (true == ext.IsConnected))
                {
                    ext.Disconnect();
                }
                // bFetchedNwInfo plays the role that canAccessFtp plays in GetFTPInfo, so only a
                // port that this call opened is closed here.
                if ((((true == bFetchedNwInfo) && (null != camNwInfo)) && !camNwInfo.CanAccessFtp) && (true == base.m_OpenedPortStateArry[1]))
                {
                    int num2 = base.ClosePort(DeviceCtrl.UriSchemes.Ftp, http, string.Empty);
                    if (!DeviceCtrl.IsSuccess(num2))
                    {
                        nRet = DeviceCtrl.MakeDllRetCode(0x1394, num2);
                    }
                }
                // The local copy is removed after every attempt, and its per-address folder too
                // when nothing else is left in it (Directory.Delete is not recursive).
                if (!(string.IsNullOrEmpty(strSetupFileName) || !File.Exists(strSetupFileName)))
                {
                    File.Delete(strSetupFileName);
                    if ((true == Directory.Exists(path)) && (0 == Directory.GetFileSystemEntries(path).Length))
                    {
                        Directory.Delete(path);
                    }
                }
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】FTPデータ設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Sends the requests from Setdata1ParamToUpload in order over a new ProtocolHttp with the
        /// admin credentials. Method 1 posts the parameter string as the body to the CGI path; any
        /// other value sends a GET with path?parameters. The first failed request is logged with
        /// URI, CGI, parameters, HTTP state, response and OS error, and its code is returned at
        /// once, so later requests are not sent. With no requests built, nothing is sent and
        /// success is returned.
        /// </summary>
        public override int UploadSetdata1(IPAddress ipAddr, string strSetData)
        {
            int nRet = default;
            string str4 = null;
            string str5 = null;
            int port = 0;
            AdminConsoleException exception = null;
            Exception exception2 = null;
            WebResult result = null;
            int[] numArray = null;
            string[] strArray = null;
            string[] strArray2 = null;
            exception2 = null;
            DateTime now = DateTime.Now;
            try
            {
                str4 = null;
                // A parse failure is rethrown so that the catch below logs it and returns its
                // code.
                nRet = this.Setdata1ParamToUpload(strSetData, ref numArray, ref strArray, ref strArray2);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(nRet);
                }
                str5 = base.m_strAdminPassword;
                string userName = base.m_strAdminUserName;
                port = base.m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, port, userName, str5);
                // strArray starts as null and is set only when the parse built requests, so a null
                // array gives length 0 and the loop is skipped.
                int length = (null != strArray) ? strArray.Length : 0;
                for (int i = 0; i < length; i++)
                {
                    if (1 == numArray[i])
                    {
                        // num5 starts at -1 and is passed by ref to HttpPost. It is then logged as
                        // the HTTP state if the request fails.
                        int num5 = -1;
                        string httpResponseString = string.Empty;
                        nRet = http.HttpPost(strArray[i], string.Empty, strArray2[i], ref num5, ref httpResponseString);
                        if (!http.IsSuccess(nRet))
                        {
                            object[] objArray1 = new object[] { http.UriText, strArray[i], strArray2[i], num5, httpResponseString, http.LastOsError };
                            SharedInstance.AppLog.Write(string.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArray1));
                            return DeviceCtrl.MakeDllRetCode(0x138e, nRet);
                        }
                    }
                    else
                    {
                        str4 = string.Format("{0}?{1}", strArray[i], strArray2[i]);
                        result = http.HttpGet(str4, StdProtocolCommon.ResponseTypes.Text);
                        if (!http.IsSuccess(result.StatusCode))
                        {
                            object[] objArray2 = new object[] { http.UriText, strArray[i], strArray2[i], result.StatusCode, result.ResponseString, http.LastOsError };
                            SharedInstance.AppLog.Write(string.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArray2));
                            return DeviceCtrl.MakeDllRetCode(0x138e, result.StatusCode);
                        }
                    }
                }
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception3)
            {
                exception = exception3;
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception4)
            {
                exception2 = exception4;
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138e, 0x138a);
            }
            finally
            {
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定1アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Works like UploadSetdata1 with the requests from Setdata2ParamToUpload. After each
        /// successful request whose reboot flag is set, it calls WaitForReboot before sending the
        /// next one. The parse adds the network speed request after the bandwidth request, so the
        /// bandwidth request is sent before that wait. camNwInfo is passed to the parse for the
        /// speed comparison.
        /// </summary>
        public override int UploadSetdata2(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo)
        {
            int nRet = default;
            string str4 = null;
            string str5 = null;
            int port = 0;
            AdminConsoleException exception = null;
            Exception exception2 = null;
            WebResult result = null;
            int[] numArray = null;
            string[] strArray = null;
            string[] strArray2 = null;
            bool[] flagArray = null;
            exception2 = null;
            DateTime now = DateTime.Now;
            try
            {
                str4 = null;
                nRet = this.Setdata2ParamToUpload(strSetData, ref numArray, ref strArray, ref strArray2, ref flagArray, camNwInfo);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    throw new AdminConsoleException(nRet);
                }
                str5 = base.m_strAdminPassword;
                string userName = base.m_strAdminUserName;
                port = base.m_nHttpPortNo;
                ProtocolHttp http = new ProtocolHttp(ipAddr, port, userName, str5);
                int length = (null != strArray) ? strArray.Length : 0;
                for (int i = 0; i < length; i++)
                {
                    if (1 == numArray[i])
                    {
                        int num5 = -1;
                        string httpResponseString = string.Empty;
                        nRet = http.HttpPost(strArray[i], string.Empty, strArray2[i], ref num5, ref httpResponseString);
                        if (!http.IsSuccess(nRet))
                        {
                            object[] objArray1 = new object[] { http.UriText, strArray[i], strArray2[i], num5, httpResponseString, http.LastOsError };
                            SharedInstance.AppLog.Write(string.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArray1));
                            return DeviceCtrl.MakeDllRetCode(0x138e, nRet);
                        }
                        if (flagArray[i] == true)
                        {
                            this.WaitForReboot();
                        }
                    }
                    else
                    {
                        str4 = string.Format("{0}?{1}", strArray[i], strArray2[i]);
                        result = http.HttpGet(str4, StdProtocolCommon.ResponseTypes.Text);
                        if (!http.IsSuccess(result.StatusCode))
                        {
                            object[] objArray2 = new object[] { http.UriText, strArray[i], strArray2[i], result.StatusCode, result.ResponseString, http.LastOsError };
                            SharedInstance.AppLog.Write(string.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}", objArray2));
                            return DeviceCtrl.MakeDllRetCode(0x138e, result.StatusCode);
                        }
                        if (flagArray[i] == true)
                        {
                            this.WaitForReboot();
                        }
                    }
                }
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
            }
            catch (AdminConsoleException exception3)
            {
                exception = exception3;
                this.WriteAppLog(exception);
                nRet = exception.ErrorCode;
            }
            catch (Exception exception4)
            {
                exception2 = exception4;
                this.WriteAppLog(exception2);
                nRet = DeviceCtrl.MakeDllRetCode(0x138e, 0x138a);
            }
            finally
            {
                string szResult = (true != DeviceCtrl.IsSuccess(nRet)) ? "NG" : "OK";
                TimeSpan span = DateTime.Now - now;
                Debug.WriteLine(string.Format("【所要時間】付加情報設定2アップロード: {0}秒 IPv4Address:{1} 結果:{2}", span.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), szResult));
            }
            return nRet;
        }

        /// <summary>
        /// Sleeps 60000 ms, that is 60 seconds, before handing over to the base wait.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password)
        {
            Thread.Sleep(0xea60);
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password);
        }

        /// <summary>
        /// Runs up to 60 one-second sleeps and checks CamCtrl.m_IsAbort before each one. An abort
        /// stops the loop and returns an abort code instead of calling the base. After the full 60
        /// seconds, the base WaitForReboot does the rest. Example: with an abort set 10 seconds in,
        /// the loop ends at the next check, about 10 seconds in, and returns the 0x1388/0x13c5
        /// code.
        /// </summary>
        protected override int WaitForReboot()
        {
            int ntryCount = 0;
            do
            {
                if (CamCtrl.m_IsAbort == true)
                {
                    break;
                }
                Thread.Sleep(0x3e8);
                ntryCount++;
            }
            while (ntryCount < 60);
            if (CamCtrl.m_IsAbort == true)
            {
                Debug.WriteLine("再起動待ち中断(NetCamカメラ:SF346)");
                return DeviceCtrl.MakeDllRetCode(0x1388, 0x13c5);
            }
            return base.WaitForReboot();
        }

        /// <summary>
        /// Read-only view of the inherited m_CurSetupFileName, which the two-argument
        /// DownloadSetupFile uses as its save name.
        /// </summary>
        public string CurSetupFileName
        {
            get
            {
                return this.m_CurSetupFileName;
            }
        }

        public override int ModelNo
        {
            get
            {
                return 60;
            }
        }

        /// <summary>
        /// Exposes m_NewSetupFileName, which UploadFTPInfo uses for both the local file name and
        /// the remote file name.
        /// </summary>
        public string NewSetupFileName
        {
            get
            {
                return this.m_NewSetupFileName;
            }
        }

        /// <summary>
        /// Exposes the FTP directory that UploadFTPInfo changes to before its upload.
        /// </summary>
        public string SetupFolerName
        {
            get
            {
                return this.m_SetupFolerName;
            }
        }
    }
}
