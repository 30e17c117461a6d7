/*
 * Keeps connector queries and connections as securely serialized files in the server dataset
 * folder, one file per item, named after the item with a .qry or .conn extension. Loading skips
 * and logs any file that cannot be read, and a missing folder gives an empty list. Saving renames
 * every existing file of that kind to a .bak file and then writes the new list. If a write fails,
 * the backups are restored; if all writes succeed, the backups are deleted. The remaining methods
 * forward calls to a BoardConnectorAdapter, which the factory picks from a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;

using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Security;


namespace BoardAdapters.Utils
{
	public class BoardConnectorUtils
	{
		/// <summary>
		/// BoardWebRequest.Create strips this prefix and parses the rest of the address as a
		/// protocol index.
		/// </summary>
		public const string BOARDCONNECTORURL = "http://BoardConnector/";
		
		private const string QueryExt = ".qry";
		private const string ConnExt = ".conn";
		/// <summary>
		/// Appended to the full file name, so "Sales.qry" is backed up as "Sales.qry.bak".
		/// </summary>
		private const string BakExt = ".bak";

		/// <summary>
		/// Queries and connections share one folder and are told apart only by extension.
		/// </summary>
		private String QueryFilePath
		{
			get { return ServerFolders.DatasetPath; }
		}

		private String ConnectionFilePath
		{
			get { return ServerFolders.DatasetPath; }
		}


		//--------------------------------
		public BoardConnectorRepositoryMetadata GetRepositoryMetadataList()
		{
			BoardConnectorRepositoryMetadata repositoryMetadata;

			try
			{
				repositoryMetadata = new BoardConnectorRepositoryMetadata() { RepositoryMetadataList = GetQueries() };
			}
			catch (Exception ex)
			{
				// Any failure is replaced by this exception, and the original exception is not
				// attached.
				throw new AdapterGenericException(Localize.Me("Unable to retrieve Queries from the Adapter"));
			}
			return repositoryMetadata;
		}

		//-------------------------------------------------------------
		public BoardConnectorQueryMetaData GetQueryMetadata(string queryName)
		{
			BoardConnectorQueryMetaData queryMetadata;
			try
			{
				// An unknown name gives a null query, which makes the calls below throw, so this
				// method then returns null.
				BoardConnectorQuery query = GetQuery(queryName);
				BoardConnectorAdapter adapter = GetAdapter(query);
				queryMetadata = new BoardConnectorQueryMetaData
				{
					ExtractionMetadataList = new List<BoardConnectorField>()
				};

				List<BoardConnectorField> fields = adapter.QueryFields(query, query.Connection);
				foreach (var item in fields)
				{
					queryMetadata.ExtractionMetadataList.Add(item);
				}
			
			}
			catch (Exception ex)
			{
				// Every failure is reported as a null result rather than an exception.
				queryMetadata = null;
			}

			return queryMetadata;
		}

		//------------------------------------------------------
		public BoardConnectorQuery GetQuery(string queryName)
		{
			// Reads every query file on each call and matches the name exactly and
			// case-sensitively; returns null when nothing matches.
			return (GetQueries().Find(x => x.Name == queryName));
		}

		//--------------------------------
		public List<BoardConnectorQuery> GetQueries()
		{
			List<BoardConnectorQuery> queries = new List<BoardConnectorQuery>();

			try
			{
				DirectoryInfo info = new DirectoryInfo(QueryFilePath);
				foreach (FileInfo file in info.GetFiles("*" + QueryExt))
				{
					try
					{
						// A file that fails to read is logged and skipped, so one bad file does
						// not hide the others.
						BoardConnectorQuery query = SecureSerializer.ReadSecureFile<BoardConnectorQuery>(file.FullName, false);
						queries.Add(query);
					}
					catch (System.Exception e)
					{
						BoardUtilities.BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Error loading queries [" + e.Message + "]", false);
						continue;
					}
				}
				return queries;
			}
			catch
			{
				// A missing or unreadable folder yields an empty list instead of an exception.
				return (new List<BoardConnectorQuery>());
			}
		}

		//-----------------------------------------------------
		public void SetQueries(List<BoardConnectorQuery> queries)
		{
			try
			{
				DirectoryInfo info = new DirectoryInfo(QueryFilePath);
				foreach (FileInfo file in info.GetFiles("*" + QueryExt))
				{
					try
					{
						// Moving the old files aside means queries left out of the new list
						// disappear. A failed move is ignored, and that file stays in place.
						File.Move(file.FullName, Path.Combine(file.DirectoryName, file.Name + BakExt));
					}
					catch (System.Exception)
					{
					}
				}
				foreach (BoardConnectorQuery query in queries)
				{
					try
					{
						// The folder path is joined to the name by concatenation, so it must
						// already end with a directory separator.
						SecureSerializer.WriteSecureFile(query, QueryFilePath + query.Name + QueryExt, false);
					}
					catch (System.Exception)
					{
						// Brings back the previous set before rethrowing. A new file whose name
						// had no backup stays in the folder.
						RestoreBackups(info, QueryExt);
						throw;
					}
				}
				// This deletes every .bak file in the shared folder, including backups left there
				// from the other kind.
				foreach (FileInfo file in info.GetFiles("*" + BakExt))
				{
					file.Delete();
				}
			}
			catch
			{
				// The outer catch turns every failure, including rethrown write errors, into this
				// single exception.
				throw new AdapterSerializationException(Localize.Me("Unable to save the Queries"));
			}
		}

		//--------------------------------

		public List<BoardConnectorConnection> GetConnections()
		{
			List<BoardConnectorConnection> connections = new List<BoardConnectorConnection>();

			try
			{
				DirectoryInfo info = new DirectoryInfo(ConnectionFilePath);
				foreach (FileInfo file in info.GetFiles("*" + ConnExt))
				{
					try
					{
						// Same tolerant per-file loading as GetQueries, applied to connection
						// files.
						BoardConnectorConnection connection = SecureSerializer.ReadSecureFile<BoardConnectorConnection>(file.FullName, false);
						connections.Add(connection);
					}
					catch (System.Exception e)
					{
						BoardUtilities.BoardAsyncLogger.Log(BoardConnectorAdapterExtension.LogPath, "[" + DateTime.Now + "] Error loading connections [" + e.Message + "]", false);
						continue;
					}
				}
				return connections;
			}
			catch
			{
				return (new List<BoardConnectorConnection>());
			}
		}

		//----------------------------------
		public void SetConnections(List<BoardConnectorConnection> connections)
		{
			try
			{
				DirectoryInfo info = new DirectoryInfo(ConnectionFilePath);
				foreach (FileInfo file in info.GetFiles("*" + ConnExt))
				{
					try
					{
						File.Move(file.FullName, Path.Combine(file.DirectoryName, file.Name + BakExt));
					}
					catch (System.Exception)
					{
					}
				}
				foreach (BoardConnectorConnection connection in connections)
				{
					try
					{
						// Each connection file is named after ConnectionName and uses the same
						// concatenated path rule as queries.
						SecureSerializer.WriteSecureFile(connection, ConnectionFilePath + connection.ConnectionName + ConnExt, false);
					}
					catch (System.Exception)
					{
						RestoreBackups(info, ConnExt);
						throw;
					}
				}
				foreach (FileInfo file in info.GetFiles("*" + BakExt))
				{
					file.Delete();
				}
			}
			catch
			{
				throw new AdapterSerializationException(Localize.Me("Unable to save the Connections"));
			}
		}

		//-------------------------------
		// Puts the saved files of one extension back from their backups
		private static void RestoreBackups(DirectoryInfo info, string extension)
		{
			// The pattern matches only this kind's backups, such as "*.qry.bak". Removing the .bak
			// suffix gives back the original name, "Sales.qry.bak" → "Sales.qry", and overwriting
			// replaces any partly written new file.
			foreach (FileInfo file in info.GetFiles("*" + extension + BakExt))
			{
				file.CopyTo(file.FullName.Remove(file.FullName.Length - BakExt.Length), true);
				file.Delete();
			}
		}

		//-------------------------------
		BoardConnectorAdapter GetAdapter(BoardConnectorQuery query)
		{
			// The factory chooses the adapter implementation from the query.
			return (AdaptersFactoryForServer.GetAdapter(query));
		}

		//------------------------------------------------------------
		public System.Data.DataTable ExecuteQuery(BoardConnectorAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
		{
			// This and the helpers that follow forward directly to the given adapter and add no
			// error handling.
			return adapter.ExecuteQuery(query, connection);
		}

		//------------------------------------------------------------
		public List<BoardConnectorField> QueryFields(BoardConnectorAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
		{
			return adapter.QueryFields(query, connection);
		}

		//----------------------------------------------------------
		public bool Login(BoardConnectorAdapter adapter, BoardConnectorConnection connection)
		{
			return adapter.Login(connection);
		}

		//----------------------------------------------------------
		public bool Logout(BoardConnectorAdapter adapter, BoardConnectorConnection connection)
		{
			return adapter.Logout(connection);
		}
		//----------------------------------------------------------
		public IList<BoardConnectorTable> GetAllTables(BoardConnectorAdapter adapter, BoardConnectorConnection connection)
		{
			return adapter.GetAllTables(connection);
		}
		public IList<BoardConnectorField> GetAllFields(BoardConnectorAdapter adapter, BoardConnectorTable table, BoardConnectorConnection connection)
		{
			return adapter.GetAllFields(table, connection);
		}

		public String ExecuteCount(BoardConnectorAdapter adapter, String query, BoardConnectorConnection connection)
		{
			return adapter.ExecuteCount(query, connection);
		}

	}
}
