/*
 * Serves text line by line, either from an ordinary stream or file or from the rows of a connector
 * query rendered as delimited text. BoardWebRequest.Create looks at the address. An address that
 * starts with the connector URL prefix carries a protocol index after the prefix. Its reader asks
 * the callback for that protocol, finds the query the protocol names, runs it through an adapter
 * and returns one delimited line per row. Any other address goes through System.Net.WebRequest,
 * and its reader reads the response stream. Callers read with ReadLine until it returns null or
 * EndOfStream is true, then dispose the reader.
 */
using System.IO;
using System.Data;
using System.Text;
using System.Security;
using System;
using BoardSharedStructures;
using BoardUtilities.Globalization;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace BoardAdapters.Utils
{
	/// <summary>
	/// Pairs the protocol lookup function with the object passed back to it as its first argument,
	/// together with the protocol index.
	/// </summary>
	public class BoardConnectorStreamReaderCallback
	{
		private Func<object, int, AsciiDataReadProtocol> m_callbackFunc;
		
		
		private object m_oStm;
		public Func<object, int, AsciiDataReadProtocol> CallbackFunc
		{
			get { return m_callbackFunc; }
			set { m_callbackFunc = value; }
		}
		public object oStm
		{
			get { return m_oStm; }
			set { m_oStm = value;  }
		}
	}

	//----------------------------------------------------------------------------------------
	public class BoardWebRequest
	{
		private System.Net.WebRequest _webReq;
		private int _prot;
		private string _dbName;
		private BoardConnectorStreamReaderCallback _callback;
		
		public int Timeout
		{
			// Only a real web request has a timeout; a connector request reports -1 and ignores
			// assignments.
			get { return _webReq != null ? _webReq.Timeout : -1;}
			set { if (_webReq != null) _webReq.Timeout = value; }
		}

		//------------------------------------------------------------------------------------
		private BoardWebRequest() { }
		public static BoardWebRequest Create(string address, string DbName, BoardConnectorStreamReaderCallback callback)
		{
			if (address.StartsWith(BoardConnectorUtils.BOARDCONNECTORURL))
			{
				// The text after the prefix must be an integer, so the prefix followed by "3"
				// gives protocol 3; any other suffix makes Int32.Parse throw.
				int prot = Int32.Parse(address.Remove(0, BoardConnectorUtils.BOARDCONNECTORURL.Length));
				return new BoardWebRequest { _prot = prot, _dbName = DbName, _callback = callback };
			}
			else
			{
				System.Net.WebRequest req = System.Net.WebRequest.Create(address);
				// Only the WebRequest is kept, so the database name and callback are not used for
				// this kind of address.
				return new BoardWebRequest { _webReq = req };
			}
		}
		public BoardConnectorStreamReader GetResponseStreamReader()
		{
			// The web response is fetched here, so network errors surface from this call rather
			// than from Create.
			if (_webReq != null)
				return new BoardConnectorStreamReader(_webReq.GetResponse().GetResponseStream());

			return new BoardConnectorStreamReader(_prot, _dbName, _callback);
		}
	}

	//----------------------------------------------------------------------------------------
	public class BoardConnectorStreamReader : IDisposable
	{
		private BoardEncodedStreamReader _reader;
		private Stream _stream;
		private bool _endOfStream;
		private int currentRow = 0;
		private DataTable _result;
		private string _delimiter;
		private BoardConnectorStreamReaderCallback _callback;
		public bool EndOfStream
		{
			get
			{
				// In stream mode the underlying reader decides; in query mode the flag set by
				// ReadLine decides.
				return _reader != null ? _reader.EndOfStream : _endOfStream;
			}
		}
		
		/// <summary>
		/// The query runs entirely inside the constructor, so the whole result table is in memory
		/// before the first ReadLine.
		/// </summary>
		public BoardConnectorStreamReader(int protocolIdx, String dbName, BoardConnectorStreamReaderCallback callback)
		{
			_callback = callback;
			
			AsciiDataReadProtocol protocol = _callback.CallbackFunc(_callback.oStm, protocolIdx);
			if (protocol == null)
				throw new BoardServerException(Localize.Me("Protocol not found"));
			if (!protocol.BoardConnector)
				throw new BoardServerException(Localize.Me("Invalid protocol: not a BoardConnector one"));
			
			// Queries are reloaded from disk on every construction, and the first one whose name
			// matches the protocol's query name is used.
			BoardConnectorQuery query = new Utils.BoardConnectorUtils().GetQueries().Find(x => x.Name == protocol.BoardConnectorQueryName);
			if (query == null)
				throw new BoardServerException(Localize.Me("Query not specified in the protocol"));
			
			query.StatementForDataReader();

			_delimiter = protocol.CSVDelimiter;
			BoardConnectorAdapter adapter = AdaptersFactoryForServer.GetAdapter(query);
			// The query runs against the connection stored in the query itself.
			_result = adapter.ExecuteQuery(query, query.Connection);
		}
		public BoardConnectorStreamReader(Stream stream)
		{
			_reader = new BoardEncodedStreamReader(stream);
			_stream = stream;
		}
		public BoardConnectorStreamReader(String filename, String Encoding)
		{
			_reader = new BoardEncodedStreamReader(filename, Encoding);
		}

		public String ReadLine()
		{
			StringBuilder sb = new StringBuilder();
				
			// Stream and file modes bypass all row handling.
			if(_reader != null)
				return _reader.ReadLine();
				
			if (_result == null) 
			{
				_endOfStream = true;
				return null;
			}
			if (_endOfStream)
				return null;
			if (currentRow >= _result.Rows.Count)
			{
				_endOfStream = true;
				return null;
			}
			
			System.Data.DataRow row = _result.Rows[currentRow];
			int columnCount = _result.Columns.Count;
			
			// Each cell is appended through its ToString, and DBNull appends nothing. For example,
			// with delimiter ";" a row (5, "North", DBNull) becomes "5;North;".
			for (int i = 0; i < columnCount; i++) 
			{
				sb.Append(row[i]);
				if (i != columnCount-1) 
					sb.Append(_delimiter);
			}
			// The flag is raised as the last row is returned, so EndOfStream is already true after
			// reading the final line. With 3 rows it is set when row index 2 is read.
			if ((_result.Rows.Count - 1) == currentRow)
				_endOfStream = true;
			currentRow++;
			return sb.ToString();
		}
		
		public void Close()
		{
			// Close has effect only in stream or file mode; a query result needs no closing.
			if(_reader != null)
				_reader.Close();
		}

		public void Dispose()
		{
			if(_reader != null)
				_reader.Dispose();
			if (_stream != null)
				_stream.Dispose();

			// Nulling the fields makes a second Dispose call do nothing.
			_stream = null;
			_reader = null;
		}
    }
}
