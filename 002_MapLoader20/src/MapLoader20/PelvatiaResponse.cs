/*
 * Receives the licence server's reply, decodes it into licence files and writes them to the
 * current phone. Callers use the single shared instance in the order Start, Wait4Response, Stop.
 * Start arms the handler, resets the result and shows a waiting popup. Wait4Response blocks until
 * the reply or the timeout, copies the reply into a memory stream and decodes it. Stop closes the
 * popup, reports any failure and stops the handler. The result field carries the outcome from the
 * wait to Stop.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows.Forms;
using MSAPINET;

namespace MapLoader20
{
	public sealed class PelvatiaResponse
	{
        private PelvatiaResponse() 
        {
            // The handler is fetched once and used by every run of Start, Wait4Response and Stop.
            _response_handler = OB_ResponseHandler.Instance;
        }

        public static PelvatiaResponse Instance
        {
            get { return instance; }
        }

        public enum ResponseResult
        {
            RSP_OK = 0,
            RSP_INVALID = 1,
            RSP_ERR_SAVE = 2,
            RSP_TIMEOUT = 3,
        }


        public bool Start(Control client)
        {
            // On refusal this returns before the result, stream and popup are set, so they keep
            // whatever an earlier run left.
            if( !_response_handler.StartResponse() )
                return false;

            // Clearing the result means a failure from an earlier run is not reported again by
            // this run's Stop.
            _response_result = ResponseResult.RSP_OK;

            // Each run gets a new stream, so bytes from an earlier reply are never decoded again.
            _response_stream = new MemoryStream();
            
            _response_popup = new MessageBox( client, Program.GetString("_WAITING4LICENSE"), false, true);
            
            _response_popup.Show();

            return this._response_handler != null 
                && _response_stream != null
                ;
        }

        public void Wait4Response()
        {
            // The timeout is in seconds and the handler takes milliseconds, so 20 becomes 20000.
            if( _response_handler.Wait4response(RESPONSE_TIMEOUT * 1000) )
            {
                int sz = _response_handler.Response.Length;

                // An empty reply writes nothing, and DecodeResponse then returns RSP_INVALID
                // because fewer than 8 bytes are present.
                if( sz > 0 )
                {
                    _response_stream.Write(_response_handler.Response, 0, sz);
                }

                Program.Log_Info(MethodBase.GetCurrentMethod(), 
                    "Response received: {0} bytes", _response_stream.Length);

                _response_result = DecodeResponse();
            }
            else
                _response_result = ResponseResult.RSP_TIMEOUT;
        }

		public void Stop()
		{
            if( _response_popup != null )
                _response_popup.Close();

            // RSP_OK shows no message. The popup is closed whatever the result.
            if( _response_result != ResponseResult.RSP_OK )
            {
                MessageBox msg = null;

                switch( _response_result )
                {
                case ResponseResult.RSP_ERR_SAVE:
                    msg = new MessageBox(Program.MainForm, Program.GetString("_ERR_SAVE_LIC") );
                    break;
                
                case ResponseResult.RSP_INVALID:
                case ResponseResult.RSP_TIMEOUT:

                    msg = new MessageBox(Program.MainForm, Program.GetString("_NOLICENSE") );
                    break;
                }

                if( msg != null )
                    msg.ShowDialog(); 
            }

            // ShowDialog is modal, so the handler is stopped only after the user has closed any
            // error message.
            _response_handler.StopResponse();
		}


        private ResponseResult DecodeResponse()
        {
            // response format:
            // 
            //      DWORD   - response length
            //      DWORD   - RO files count
            //
            //      [RO files count times]
            //      DWORD   - RO file data length
            //      DWORD   - ANSI file name length in bytes
            //      char[]  - ANSI file name
            //      byte[]  - RO file data

            if( _response_stream.Length < 8 )
                return ResponseResult.RSP_INVALID;

            // Writing left the position at the end, so without this rewind the reader would find
            // no bytes.
            _response_stream.Position = 0;

            ResponseReader reader = new ResponseReader(_response_stream);

            int rsp_len;
            int ro_count;

            try
            {
                // The declared length is only logged and is never compared with the stream length.
                rsp_len = reader.ReadInt32();
                Program.Log_Info(MethodBase.GetCurrentMethod(), "response length: {0}", rsp_len);

                ro_count = reader.ReadInt32();
                Program.Log_Info(MethodBase.GetCurrentMethod(), "response contains {0} files", ro_count);

                // Each file record needs at least 8 header bytes, so 40 remaining bytes allow at
                // most 5 files. This bound also limits the array size before it is allocated.
                if( ro_count < 0 || ro_count > RemainingBytes() / 8 )
                    return ResponseResult.RSP_INVALID;

                ro_objects = new RO_Item[ro_count];

                for(int i=0; i < ro_count; i++)
                {
                    Program.Log_Info(MethodBase.GetCurrentMethod(), " response file {0}", i);

                    ro_objects[i].data_len     = reader.ReadInt32();
                    ro_objects[i].filename_len = reader.ReadInt32();

                    // Negative lengths are rejected, and the name length is bounded by the
                    // remaining bytes before any characters are read.
                    if( ro_objects[i].data_len < 0 || ro_objects[i].filename_len < 0
                        || ro_objects[i].filename_len > RemainingBytes() )
                        return ResponseResult.RSP_INVALID;

                    ro_objects[i].filename     = new string( reader.ReadChars( ro_objects[i].filename_len ));

                    // Only a bare name with no directory part passes, so a reply cannot name a
                    // path.
                    if( !IsPlainFileName( ro_objects[i].filename ) )
                        return ResponseResult.RSP_INVALID;

                    if( ro_objects[i].data_len > RemainingBytes() )
                        return ResponseResult.RSP_INVALID;

                    ro_objects[i].data         = reader.ReadBytes( ro_objects[i].data_len );

                    Program.Log_Info(MethodBase.GetCurrentMethod(), "    data length: {0}", ro_objects[i].data_len);
                    Program.Log_Info(MethodBase.GetCurrentMethod(), "    file name: {0}", ro_objects[i].filename);
                }
            
            }

            catch(System.Exception e)
            {
                // A record cut off mid-read raises an exception, which ends here as RSP_INVALID.
                Program.Log_Exception(MethodBase.GetCurrentMethod(), e );
                
                return ResponseResult.RSP_INVALID;
            }

            // Writing starts only after every record has decoded. A failed write stops the loop
            // but leaves earlier files written.
            foreach( RO_Item item in ro_objects )
            {
                Phone phone = Form1.CurrentPhone;

                if(phone == null)
                    return ResponseResult.RSP_ERR_SAVE;

                MSAPI.Result result = phone.write_license(item.filename, item.data);

                if( result != MSAPI.Result.MSAPI_Success )
                {
                    Program.Log_Error(MethodBase.GetCurrentMethod(), "error while saving license file {0}", item.filename);
                    return ResponseResult.RSP_ERR_SAVE;
                }
            }

            return ResponseResult.RSP_OK;
        }

        private long RemainingBytes()
        {
            return _response_stream.Length - _response_stream.Position;
        }

        private static bool IsPlainFileName(string name)
        {
            if( string.IsNullOrEmpty(name) || name == "." || name == ".." )
                return false;

            // Path.GetFileName drops any directory part: "a\\b.dat" gives "b.dat", which does not
            // match. Invalid path characters make it throw, and the catch in DecodeResponse turns
            // that into RSP_INVALID.
            return name == Path.GetFileName(name);
        }

        private struct RO_Item {
            public int      data_len;
            public int      filename_len;
            public string   filename;
            public byte[]   data;
        }

        private class ResponseReader : BinaryReader {
            public ResponseReader(System.IO.Stream stream) : base(stream) {}
            
            // always read as big endian
            public override int ReadInt32() {
                int retval =0, n;
                for(int i=0; i<4; i++) {
                    n = Convert.ToInt32(ReadByte());
                    // The first byte is shifted by 24, so a first byte of 0x80 or more yields a
                    // negative value, which the length checks reject.
                    retval += n<<((3-i)*8);
                };
                return retval;
            }
        }

        /// <summary>
        /// Wait4Response multiplies this by 1000 to get milliseconds.
        /// </summary>
        const int RESPONSE_TIMEOUT = 20; // 20 seconds

        /// <summary>
        /// DecodeResponse replaces this array on each decode.
        /// </summary>
        RO_Item[] ro_objects;
        OB_ResponseHandler      _response_handler;
        ResponseResult          _response_result;
        MemoryStream            _response_stream;
        MessageBox              _response_popup;
        static readonly PelvatiaResponse instance = new PelvatiaResponse();
    }
}
