/*
 * Builds a Google Sheets CSV export address from a document id and an optional sheet gid, fetches
 * it with WWW and returns only after the request has finished. The downloaded text goes first to
 * an optional callback and then, when saving is requested, to a .csv file under Assets/Resources
 * named after _AssetFileName. Download is the inspector context-menu entry and runs DownloadCsv
 * with its defaults.
 */
using System;
using System.IO;
using UnityEngine;



namespace CydaRex
{
	[CreateAssetMenu( fileName = "New DataDownloadGSheetCSV", menuName = "TP Lib/DownloadGSheetCsv Setting", order = 1000 )]
	public class DataDownloadGSheetCsv : ScriptableObject
	{
        [SerializeField] string _docId = null;
		[SerializeField] string _sheetGid = null;
		[SerializeField] string _assetFileName = null;

        public string _DocId { get { return _docId; } }
        public string _SheetGid { get { return _sheetGid; } }
        public string _AssetFileName { get { return _assetFileName; } }


		[ContextMenu( "Download CSV" )]
		public void Download()
		{
			DownloadCsv();
		}

		/// <summary>
		/// The gid query part is appended only when _SheetGid is non-empty.
		/// </summary>
		public void DownloadCsv( Action<string> callback = null, bool saveAsset = true )
		{
			// Documentation : https://support.google.com/docs/answer/183965

			string url = string.Format("https://docs.google.com/spreadsheets/d/{0}/export?format=csv{1}", _DocId, string.IsNullOrEmpty(_SheetGid) ? string.Empty : string.Format("&gid={0}", _SheetGid));

			TPDebug.Log( "Downloading CSV @ " + url, this );

			WWW www = new WWW( url );

			while( !www.isDone ) { }

			// On a download error the method logs and returns, so neither the callback nor the
			// file write happens.
			if( !string.IsNullOrEmpty( www.error ) )
			{
				TPDebug.LogError( "Download failed: " + www.error, this );
				return;
			}


			// The callback runs before the save step, so it has already received the text when a
			// missing asset name makes the save below throw.
			if( callback != null )
				callback( www.text );


			if( saveAsset )
			{
				if( !string.IsNullOrEmpty( _AssetFileName ) )
				{
					// This is a relative path, and File.WriteAllText needs the folder to exist
					// already.
					string destPath = string.Format( "Assets/Resources/{0}.csv", _AssetFileName );
					File.WriteAllText( destPath, www.text );
					TPDebug.Log( "Success! Saved in " + destPath, this );
				}
				else
					throw new Exception( "[DataDownloadGSheetCsv] assetName is null" );
			}
		}

		/// <summary>
		/// Overwrites all three fields; leaving sheetId null makes later downloads omit the gid
		/// part.
		/// </summary>
		public void Set( string docId, string assetName, string sheetId = null )
		{
            _docId = docId;
            _sheetGid = sheetId;
            _assetFileName = assetName;
		}
	}
}
