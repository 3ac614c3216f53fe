using System;
using System.IO;
using System.Xml;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// Conversion between device documents and the setup files saved on the PC.
    /// </summary>
    public class DeviceFileFormat : IDisposable
    {
        private bool m_bDisposed;

        /// <summary>
        /// Saves a recorder's settings as its setup document (XML, root xml_data) to the file;
        /// 0 on success, 1 when the settings were never read (no admin account) or the file
        /// cannot be written.
        /// </summary>
        public int ConvertRecSetupFile(PropRecorder propRecorder, string fileName)
        {
            CheckDisposed();
            if (null == propRecorder.AdminUserAcct)
            {
                return 1;
            }
            propRecorder.SetAll();
            try
            {
                propRecorder.AH.SetupInf.Save(fileName);
            }
            catch (IOException ex)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                return 1;
            }
            catch (UnauthorizedAccessException ex)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Reads a setup file saved by ConvertRecSetupFile into the recorder's settings (a new
        /// PropRecorder when null); 0 on success, 1 when the file cannot be read or is not a
        /// recorder setup document.
        /// </summary>
        public int ConvertFileRecSetup(string fileName, ref PropRecorder propRecorder)
        {
            CheckDisposed();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                return 1;
            }
            if (null == doc.SelectSingleNode("/xml_data/setupdata"))
            {
                return 1;
            }
            if (null == propRecorder)
            {
                propRecorder = new PropRecorder();
            }
            propRecorder.AH.SetupInf = doc;
            propRecorder.GetAll();
            return 0;
        }

        /// <summary>
        /// Saves a camera's downloaded settings (its setting file, PropCamera.csvFile) as the
        /// file, writable; 1 on success, 0 when the camera has no setting file.
        /// </summary>
        public int ConvertCamSetupFile(PropCamera propCamera, string fileName)
        {
            CheckDisposed();
            if (null == propCamera.csvFile || !File.Exists(propCamera.csvFile))
            {
                return 0;
            }
            File.Copy(propCamera.csvFile, fileName, true);
            File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
            return 1;
        }

        /// <summary>
        /// Ends the use of this object; later conversions throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            m_bDisposed = true;
        }

        private void CheckDisposed()
        {
            if (m_bDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
