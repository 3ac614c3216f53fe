namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
	public partial class DeviceCtrl
	{
		/// <summary>
		/// Texts of the camera CGI pages and setdata lines: the setdata tags (a setdata line is
		/// TAG,"value"), the CGI parameter names the values are sent under, and the page keys.
		/// </summary>
		public static class CamCgi
		{
			/// <summary>
			/// set_basic page.
			/// </summary>
			public static class SetBASIC
			{
				/// <summary>
				/// Page keys, spaced form.
				/// </summary>
				public static class WriteText1
				{
					/// <summary>
					/// Key of the display language.
					/// </summary>
					public static readonly string Language = "var giLanguage = ";
				}

				/// <summary>
				/// Page keys, unspaced form.
				/// </summary>
				public static class WriteText2
				{
					/// <summary>
					/// Key of the display language.
					/// </summary>
					public static readonly string Language = "var giLanguage=";
				}
			}

			/// <summary>
			/// set_basic page of the second-generation cameras.
			/// </summary>
			public static class SetBasicSt2
			{
				/// <summary>
				/// Page keys, spaced form.
				/// </summary>
				public static class WriteText1
				{
					/// <summary>
					/// Key of the display language.
					/// </summary>
					public static readonly string Language = "var giLanguage2 = ";
				}

				/// <summary>
				/// Page keys, unspaced form.
				/// </summary>
				public static class WriteText2
				{
					/// <summary>
					/// Key of the display language.
					/// </summary>
					public static readonly string Language = "var giLanguage2=";
				}
			}

			/// <summary>
			/// Alarm notice page (admin/setup_notice.html).
			/// </summary>
			public static class SetCALARM
			{
				/// <summary>
				/// Page keys, spaced form.
				/// </summary>
				public static class WriteText
				{
					/// <summary>
					/// Key of the alarm notice register.
					/// </summary>
					public static readonly string Regaddr = "var giAlarmNotice = ";
				}

				/// <summary>
				/// Page keys, unspaced form.
				/// </summary>
				public static class CtrlText2
				{
					/// <summary>
					/// Key of the alarm notice register.
					/// </summary>
					public static readonly string Regaddr = "var giAlarmNotice=";
				}
			}

			/// <summary>
			/// Multicast address CGI (set_mpeg / set_mpeg_2).
			/// </summary>
			public static class SetCGIMULTICAST
			{
				/// <summary>
				/// Parameter names of the four octets of the multicast address.
				/// </summary>
				public static class WriteText
				{
					/// <summary>First octet.</summary>
					public static readonly string RegaddrIp1a = "multicast_ip1";
					/// <summary>Second octet.</summary>
					public static readonly string RegaddrIp1b = "multicast_ip2";
					/// <summary>Third octet.</summary>
					public static readonly string RegaddrIp1c = "multicast_ip3";
					/// <summary>Fourth octet.</summary>
					public static readonly string RegaddrIp1d = "multicast_ip4";
				}
			}

			/// <summary>
			/// Camera control settings (image_adjust).
			/// </summary>
			public static class SetCONT
			{
				/// <summary>
				/// Fog correction: setdata tags and parameter names.
				/// </summary>
				public static class CtrlText
				{
					/// <summary>Tag of fog correction on/off (the tag with its comma).</summary>
					public static readonly string RegaddrFogOnOff = "FOG,";
					/// <summary>Tag of the fog calculation mode.</summary>
					public static readonly string RegaddrFogCalc = "FOG_CALC";
					/// <summary>Tag of the fog level.</summary>
					public static readonly string RegaddrFogLevel = "FOG_LEVEL";
					/// <summary>Tag of the fog red gain.</summary>
					public static readonly string RegaddrFogRed = "FOG_RED";
					/// <summary>Tag of the fog green gain.</summary>
					public static readonly string RegaddrFogGlue = "FOG_GLUE";
					/// <summary>Parameter of fog correction on/off.</summary>
					public static readonly string ParamFogOff = "fog";
					/// <summary>Parameter of the fog calculation mode.</summary>
					public static readonly string ParamFogCalc0 = "fog_calc0";
					/// <summary>Parameter of the fog level.</summary>
					public static readonly string ParamFogLevel0 = "fog_level0";
					/// <summary>Parameter of the fog red gain.</summary>
					public static readonly string ParamFogRed0 = "fog_red0";
					/// <summary>Parameter of the fog green gain.</summary>
					public static readonly string ParamFogGlue0 = "fog_glue0";
				}

				/// <summary>
				/// Fog correction of the SW316L: setdata tags and parameter names.
				/// </summary>
				public static class CtrlText316L
				{
					/// <summary>Tag of fog correction on/off (the tag with its comma).</summary>
					public static readonly string RegaddrFogOnOff = "FOG,";
					/// <summary>Tag of the fog calculation mode.</summary>
					public static readonly string RegaddrFogCalc = "FOGCALC";
					/// <summary>Tag of the fog level.</summary>
					public static readonly string RegaddrFogLevel = "FOGLEVEL";
					/// <summary>Tag of the fog red gain.</summary>
					public static readonly string RegaddrFogRed = "FOGRED";
					/// <summary>Tag of the fog green gain.</summary>
					public static readonly string RegaddrFogGlue = "FOGGLUE";
					/// <summary>Parameter of fog correction on/off.</summary>
					public static readonly string ParamFogOff = "fog";
					/// <summary>Parameter of the fog calculation mode.</summary>
					public static readonly string ParamFogCalc0 = "fogcalc";
					/// <summary>Parameter of the fog level.</summary>
					public static readonly string ParamFogLevel0 = "foglevel";
					/// <summary>Parameter of the fog red gain.</summary>
					public static readonly string ParamFogRed0 = "fogred";
					/// <summary>Parameter of the fog green gain.</summary>
					public static readonly string ParamFogGlue0 = "fogglue";
				}

				/// <summary>
				/// Highlight compensation: setdata tags and parameter names.
				/// </summary>
				public static class WriteText
				{
					/// <summary>Tag of highlight compensation on/off (the tag with its comma).</summary>
					public static readonly string RegaddrHLC1 = "HLC,";
					/// <summary>Tag of the highlight level.</summary>
					public static readonly string RegaddrHLC2 = "HLC_LEVEL";
					/// <summary>Tag of the mask on/off.</summary>
					public static readonly string RegaddrHLC3 = "HLC_MASK";
					/// <summary>Tag of the mask colour.</summary>
					public static readonly string RegaddrHLC4 = "HLC_COLOR";
					/// <summary>Tag of the mask area.</summary>
					public static readonly string RegaddrHLC5 = "HLC_AREA";
					/// <summary>Tag of the day/night switch.</summary>
					public static readonly string RegaddrHLC6 = "HLC_DAYNIGHT";
					/// <summary>Tag of the detection time.</summary>
					public static readonly string RegaddrHLC7 = "HLC_TIME";
					/// <summary>Parameter of highlight compensation on/off.</summary>
					public static readonly string ParamNum32 = "num32";
					/// <summary>Parameter of the highlight level.</summary>
					public static readonly string ParamNum33 = "num33";
					/// <summary>Parameter of the mask on/off.</summary>
					public static readonly string ParamNum34 = "num34";
					/// <summary>Parameter of the mask colour.</summary>
					public static readonly string ParamNum35 = "num35";
					/// <summary>Parameter of the mask area.</summary>
					public static readonly string ParamNum36 = "num36";
					/// <summary>Parameter of the day/night switch.</summary>
					public static readonly string ParamNum37 = "num37";
					/// <summary>Parameter of the detection time.</summary>
					public static readonly string ParamNum38 = "num38";
				}
			}

			/// <summary>
			/// H.264 stream 1 (set_h264).
			/// </summary>
			public static class SetH264
			{
				/// <summary>
				/// Setdata tags of the four octets of the multicast address.
				/// </summary>
				public static class WriteText5
				{
					/// <summary>First octet.</summary>
					public static readonly string RegaddrIp1a = "H264_MULTI_IP1A";
					/// <summary>Second octet.</summary>
					public static readonly string RegaddrIp1b = "H264_MULTI_IP1B";
					/// <summary>Third octet.</summary>
					public static readonly string RegaddrIp1c = "H264_MULTI_IP1C";
					/// <summary>Fourth octet.</summary>
					public static readonly string RegaddrIp1d = "H264_MULTI_IP1D";
				}
			}

			/// <summary>
			/// H.264 stream 2 (set_h264_2).
			/// </summary>
			public static class SetH264St2
			{
				/// <summary>
				/// Setdata tags of the four octets of the multicast address.
				/// </summary>
				public static class WriteText3
				{
					/// <summary>First octet.</summary>
					public static readonly string RegaddrIp1a = "H264ST2_MULTI_IP1A";
					/// <summary>Second octet.</summary>
					public static readonly string RegaddrIp1b = "H264ST2_MULTI_IP1B";
					/// <summary>Third octet.</summary>
					public static readonly string RegaddrIp1c = "H264ST2_MULTI_IP1C";
					/// <summary>Fourth octet.</summary>
					public static readonly string RegaddrIp1d = "H264ST2_MULTI_IP1D";
				}
			}

			/// <summary>
			/// MPEG-4 stream 1 (set_mpeg).
			/// </summary>
			public static class SetMpeg
			{
				/// <summary>
				/// Setdata tags of the four octets of the multicast address.
				/// </summary>
				public static class WriteText6
				{
					/// <summary>First octet.</summary>
					public static readonly string RegaddrIp1a = "MPEG_MULTI_IP1A";
					/// <summary>Second octet.</summary>
					public static readonly string RegaddrIp1b = "MPEG_MULTI_IP1B";
					/// <summary>Third octet.</summary>
					public static readonly string RegaddrIp1c = "MPEG_MULTI_IP1C";
					/// <summary>Fourth octet.</summary>
					public static readonly string RegaddrIp1d = "MPEG_MULTI_IP1D";
				}
			}

			/// <summary>
			/// MPEG-4 stream 2 (set_mpeg_2).
			/// </summary>
			public static class SetMpegSt2
			{
				/// <summary>
				/// Setdata tags of the four octets of the multicast address.
				/// </summary>
				public static class WriteText4
				{
					/// <summary>First octet.</summary>
					public static readonly string RegaddrIp1a = "MPEGST2_MULTI_IP1A";
					/// <summary>Second octet.</summary>
					public static readonly string RegaddrIp1b = "MPEGST2_MULTI_IP1B";
					/// <summary>Third octet.</summary>
					public static readonly string RegaddrIp1c = "MPEGST2_MULTI_IP1C";
					/// <summary>Fourth octet.</summary>
					public static readonly string RegaddrIp1d = "MPEGST2_MULTI_IP1D";
				}
			}

			/// <summary>
			/// Picture zoom settings (set_camfunc).
			/// </summary>
			public static class SetPICZOOM
			{
				/// <summary>
				/// Focus distance: setdata tag and parameter names.
				/// </summary>
				public static class WriteText
				{
					/// <summary>Tag of the focus distance type.</summary>
					public static readonly string RegaddrFocusDisType = "FOCUS_DISTANCE";
					/// <summary>Parameter of the extended focus distance.</summary>
					public static readonly string ParamFocusDisExt = "focus_dis_ext";
					/// <summary>Parameter of the middle focus distance.</summary>
					public static readonly string ParamFocusDisMid = "focus_dis_mid";
					/// <summary>Parameter of the near focus distance.</summary>
					public static readonly string ParamFocusDisNear0 = "focus_dis_near0";
					/// <summary>Parameter of the infinite focus distance.</summary>
					public static readonly string ParamFocusDisInf = "focus_dis_inf";
				}
			}
		}
	}
}
