/*
 * Sends bytes to an FTP server using stored credentials. One UploadFile overload writes a caller's
 * buffer under a given remote name. The other reads a whole local file into memory through
 * ReadFileToUpload and uploads it under its bare file name. Each call builds a fresh passive,
 * binary, non-keep-alive request and closes its request stream after a single write.
 */
using System.Net;
using System.IO;

namespace TorlaTra
{
   public class FTPManager
   {
      string _ftpServerAddress;
      string _userName;
      string _password;

      public FTPManager( string ftpServerAddress, string userName, string password )
      {
         _ftpServerAddress = ftpServerAddress;
         _userName = userName;
         _password = password;
      }

      public void UploadFile( string fileToCreateOnServer, byte[] buffer )
      {
         var request = ( FtpWebRequest )FtpWebRequest.Create( "ftp://" + _ftpServerAddress + "/" + fileToCreateOnServer );
         request.Method = WebRequestMethods.Ftp.UploadFile;
         request.Credentials = new NetworkCredential( _userName, _password );
         request.UsePassive = true;
         request.UseBinary = true;
         request.KeepAlive = false;

         var reqStrm = request.GetRequestStream();
         reqStrm.Write( buffer, 0, buffer.Length );
         reqStrm.Close();
      }

      public void UploadFile( string fileToUpload )
      {
         // Path.GetFileName drops the folder, so C:\data\r.txt lands at the server root as r.txt.
         var request = ( FtpWebRequest )FtpWebRequest.Create( "ftp://" + _ftpServerAddress + "/" + Path.GetFileName( fileToUpload ) );
         request.Method = WebRequestMethods.Ftp.UploadFile;
         request.Credentials = new NetworkCredential( _userName, _password );
         request.UsePassive = true;
         request.UseBinary = true;
         request.KeepAlive = false;
         var buffer = ReadFileToUpload( fileToUpload );

         var reqStrm = request.GetRequestStream();
         reqStrm.Write( buffer, 0, buffer.Length );
         reqStrm.Close();
      }

      /// <summary>
      /// Sizes the buffer to the file's length. The finally block disposes the stream even when
      /// reading throws, and the exception then propagates to the caller.
      /// </summary>
      private byte[] ReadFileToUpload( string fileToUpload )
      {
         FileStream fs = null;
         byte[] buffer = null;

         try
         {
            fs = File.OpenRead( fileToUpload );
            buffer = new byte[fs.Length];
            fs.Read( buffer, 0, buffer.Length );
            fs.Close();
         }
         finally
         {
            if( fs != null )
            {
               fs.Dispose();
            }
         }

         return buffer;
      }
   }
}
