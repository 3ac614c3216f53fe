/*
 * Reads a camera's network settings out of setup page text into per-camera arrays indexed by
 * camera number c, and handles a saved upload data file for that camera. get_rx_network finds each
 * "var name = value;" item in turn, stores what it reads, and returns 1, or logs the first missing
 * or unknown item through ssFileWrite and returns 0. Four-part addresses are packed into one int
 * with the first part in the low byte. CheckDatFile and CopyDatToFTPname build the same
 * DataPath\DllLog\<c>UpLoad_data.dat path: the first reports whether the file exists in the right
 * mode, the second copies it over the FTP-named file for camera c.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
	public partial class UpDownLoadExe : IDisposable
	{
	    /// <summary>
	    /// Gives derived classes read-only access to the xsaCamControl field; there is no setter.
	    /// </summary>
	    protected SACamControl CamControl
        {
		    get {return this.xsaCamControl;} 
		
	    }

        #region Dispose

        /// <summary>
        /// Releases nothing; derived classes can override it to free their own resources when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            // Follows the usual dispose pattern: release through the virtual overload, then tell
            // the garbage collector not to run a finalizer for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion //Dispose

        /// <summary>
        /// Returns 1 only when every required item is found; returns 0 at the first missing item.
        /// Arrays filled before that point keep their new values, so a failed call can leave camera
        /// c partly updated. Exceptions from Convert calls on bad text are not caught and reach the
        /// caller.
        /// </summary>
        int get_rx_network( string ss, int c )
        {
	        int	s, n, i;
	        string	xx;

	        s = ss.IndexOf("var iFtpServer = ");
	        if ( s < 0 ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite( c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var iFtpServer Error"); 
		        return 0;
	        } 
	        // 17 is the length of "var iFtpServer = ", so s now points at the first character of
	        // the value.
	        s += 17;
	        // n is the value's length up to the next semicolon. For "var iFtpServer = 1;" it is 1
	        // and the stored text is "1". If no semicolon follows, IndexOf gives -1, n is
	        // negative, and Substring throws.
	        n = ss.IndexOf(";", s) - s;
	        this.iFtpServer[c] = ss.Substring( s, n );
       
	        s = ss.IndexOf("var giSpeed = ");
	        if (s < 0) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var giSpeed Error"); 
		        return 0;
	        } 
	        // 14 is the length of "var giSpeed = "; the value is kept as raw text.
	        s += 14;
	        n = ss.IndexOf(";", s) - s;
	        this.giSpeed[c] = ss.Substring( s, n );
	        
	        // With cam_inf 12 the bandwidth item is not looked for, and an empty string is stored
	        // instead.
	        if (Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].cam_inf == 12) //2012.12.21
	        {
		        this.iBandWidth[c] = "";
	        } 
	        else 
	        {
				s = ss.IndexOf("var iBandWidth = ");
				if (s < 0) 
				{
					Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var iBandWidth Error"); 
					return 0;
				} 
				// 17 is the length of "var iBandWidth = ".
				s += 17;
				n = ss.IndexOf(";", s) - s;
				xx = ss.Substring(s, n);
				this.iBandWidth[c] = ss.Substring( s, n );
	        }

	        s = ss.IndexOf("var giDhcp = ");
	        if (s < 0) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var giDhcp Error"); 
		        return 0;
	        } 
	        // 13 is the length of "var giDhcp = "; only this value of the four is turned into a
	        // number.
	        s += 13;
	        n = ss.IndexOf(";", s) - s;
	        xx = ss.Substring( s, n );
	        // A null format provider means the current culture is used; text that is not a number
	        // throws FormatException.
	        this.Dhcp[c] = Convert.ToInt32( xx, null );
	
	        // From here on, items are read with get_Item_ss rather than by offset; a null result
	        // counts as a missing item.
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsIp1" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsIp1 Error"); 
		        return 0;
	        } 
	        i = Convert.ToByte( xx, null );
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsIp2" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsIp2 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x100;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsIp3" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsIp3 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x10000;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsIp4" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsIp4 Error"); 
		        return 0;
	        } 
	        // In the default unchecked context the int keeps all 32 bits, so a fourth part of 128
	        // or more gives a negative number.
	        i += Convert.ToByte( xx, null ) * 0x1000000;
	        this.IpAddr[c] = i;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsMask1" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsMask1 Error"); 
		        return 0;
	        } 
	        i = Convert.ToByte( xx, null );
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsMask2" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsMask2 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x100;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsMask3" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsMask3 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x10000;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsMask4" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsMask4 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x1000000;
	        this.SubNetMask[c] = i;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsGate1" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsGate1 Error"); 
		        return 0;
	        } 
	        // Reset again before packing the gateway in the same low-byte-first order.
	        i = Convert.ToByte( xx, null );
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsGate2" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsGate2 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x100;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsGate3" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsGate3 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x10000;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsGate4" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsGate4 Error"); 
		        return 0;
	        } 
	        i += Convert.ToByte( xx, null ) * 0x1000000;
	        this.DefaultGateWay[c] = i;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsHttpPort" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsHttpPort Error"); 
		        return 0;
	        } 
	        // ToUInt16 limits the port to 0–65535; anything outside that range throws
	        // OverflowException.
	        i = Convert.ToUInt16( xx, null );
	        this.HttpPortNum[c] = i;
	
	        xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss( ss, "var gsDns" );
	        if ( xx == null ) {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsDns Error"); 
		        return 0;
	        } 
	        // The match is exact and case-sensitive: "manual" gives 0, "auto" gives 1, and any
	        // other text is logged and fails the whole parse.
	        if ( xx == "manual" ) {
		        i = 0;
            } else if (xx == "auto") {
		        i = 1;
            } else {
		        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsDns Error"); 
		        return 0;
	        }
	        this.Dns[c] = i;
	
	        // With cam_inf 8 or 10 the primary server items are not read and 0 is stored, so these
	        // models never fail on them.
	        if (Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].cam_inf != 8 && Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].cam_inf != 10) 
	        {
                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsPriServer1");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsPriServer1 Error");
                    return 0;
                }
                i = Convert.ToByte(xx, null);

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsPriServer2");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsPriServer2 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x100;

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsPriServer3");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsPriServer3 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x10000;

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsPriServer4");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsPriServer4 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x1000000;
                this.PriServer[c] = i;
            }
            else
	        {
				this.PriServer[c] = 0;
	        }
	
	        // The secondary server uses the same cam_inf test as the primary, with 0 stored for
	        // types 8 and 10.
	        if (Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].cam_inf != 8 && Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ether_cam[c].cam_inf != 10)
	        {
                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsSecServer1");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsSecServer1 Error");
                    return 0;
                }
                i = Convert.ToByte(xx, null);

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsSecServer2");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsSecServer2 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x100;

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsSecServer3");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsSecServer3 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x10000;

                xx = Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.get_Item_ss(ss, "var gsSecServer4");
                if (xx == null)
                {
                    Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > HTTP GET /admin/setup_network.html  GET_setup_network var gsSecServer4 Error");
                    return 0;
                }
                i += Convert.ToByte(xx, null) * 0x1000000;
                this.SecServer[c] = i;
            }
            else
	        {
				this.SecServer[c] = 0;
	        }
	        // Reached only after every item needed for this camera type has been stored.
	        return 1;
        }
       
        /// <summary>
        /// Returns true only when xUpDnMode is 1, st_mode is non-zero, and the camera's upload data
        /// file exists; in every other case it returns false.
        /// </summary>
        bool CheckDatFile( int c )
        {
	        int	ret;
	        string	FName;
	
	        // 一括初期設定モードか?
	        if ( this.xUpDnMode != 1 ) {
		        return false;
	        }

	        if ( this.st_mode == 0 ) {
		        return false;
	        } else {
		        // Example: with DataPath "D:\Data" and c = 2, the path checked is
		        // "D:\Data\DllLog\2UpLoad_data.dat".
		        FName = Lorvolin.Bus.AdminConsole.AcCommon.SharedInstance.DataPath;
                FName = FName + @"\" + @"DllLog\";
		        FName = FName + System.Convert.ToString( c, null);
			    FName = FName + "UpLoad_data.dat";

		        if (System.IO.File.Exists(FName)) {
			        ret = 1;
		        } else {
			        ret = 0;
		        }
	        }
	        return ( ret != 0 );
        }

        /// <summary>
        /// The target is FILEPATH[c] joined directly to SetUpNEW_PC[c], so FILEPATH[c] needs a
        /// trailing separator. The source path is built the same way as in CheckDatFile.
        /// </summary>
        void CopyDatToFTPname( int c )
        {
	        string	NameFTPName, NameUploadData;

	        NameFTPName = this.FILEPATH[c];
	        NameFTPName = NameFTPName + this.SetUpNEW_PC[c];

	        NameUploadData = Lorvolin.Bus.AdminConsole.AcCommon.SharedInstance.DataPath;
	        NameUploadData = NameUploadData + @"\DllLog\";
	        NameUploadData = NameUploadData + System.Convert.ToString(c);
		    NameUploadData = NameUploadData + "UpLoad_data.dat";

	        // Logs both file names before any file is touched, so the log shows the attempt even
	        // if the copy later throws.
	        Lorvolin.Bus.AdminConsole.AcDocument.SaCamStdafx2.ssFileWrite(c, this.mode[c] + ".  > ★[一括]＆[アップ]＆[*.dat]なのでコピー" + "[" + this.SetUpNEW_PC[c] + "]<-[" + System.Convert.ToString(c) + "UpLoad_data.dat" + "]");

	        if (System.IO.File.Exists(NameFTPName))
	        {
		        // The read-only flag is cleared first because File.Delete throws on a read-only
		        // file.
		        System.IO.FileAttributes origAttributes = System.IO.File.GetAttributes(NameFTPName);
				System.IO.File.SetAttributes(NameFTPName, origAttributes & ~System.IO.FileAttributes.ReadOnly);
		        System.IO.File.Delete( NameFTPName );
	        }
			// Overwrite is true. File.Copy throws FileNotFoundException if the upload data file
			// does not exist, and nothing here checks for it first.
			System.IO.File.Copy(  NameUploadData, NameFTPName, true );
        }


        #region Placeholder

        // ダミー
        void Placeholder() { }

        #endregion //Placeholder
	}
}
