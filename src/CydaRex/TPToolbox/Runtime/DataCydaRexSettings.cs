/*
 * Asset created from the TP Lib/Settings menu that holds one reference to a DataDownloadGSheetCsv
 * asset, exposed read-only through a property.
 */
using UnityEngine;



namespace CydaRex
{
    [CreateAssetMenu(fileName = "New CydaRex Settings", menuName = "TP Lib/Settings", order = 10000)]
    public class DataCydaRexSettings : ScriptableObject
    {
        [SerializeField] DataDownloadGSheetCsv _currentDownloadGSheetCsv = null;

        public DataDownloadGSheetCsv _CurrentDownloadGSheetCsv { get { return _currentDownloadGSheetCsv; } }
    }
}
