/*
 * Saves and restores a DevExpress grid view's layout as an XML file in a per-user folder under
 * .\Config. A named mutex is held around each file access so that saves and loads do not overlap.
 * After a successful save, the remote config service is told through SetTradebookHistoryConfig.
 * Errors from either direction are logged, not rethrown.
 */
using System;
using System.IO;
using System.Threading;
using DevExpress.XtraGrid.Views.Grid;
using CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem;
using CALRIRIX.GeneralFunctionLibrary.Logger;


namespace CALRIRIX.TradeBook.HistoryWindow
{
    internal class TradeBookHistoryPersister
    {
        private readonly string _configFilePath;

        /// <summary>
        /// The mutex is named, so any process opening a mutex of this name shares the lock. Passing
        /// false means constructing it does not take the lock.
        /// </summary>
        private readonly Mutex _mutex = new Mutex( false, "L2_TradeBookHistoryPersister" );

        public TradeBookHistoryPersister()
        {
            // The user account picks the folder, so each user gets a separate layout. The path is
            // relative and resolves against the process's current directory when it is used.
            _configFilePath = $@".\Config\{RemoteConfigService.Instance.GetUserAccount()}\TradeBookHistoryLayout.xml";
        }

        public void Save( GridView grid )
        {
            try
            {
                _mutex.WaitOne();

                grid.SaveLayoutToXml( _configFilePath );
                // Reached only if SaveLayoutToXml did not throw.
                RemoteConfigService.Instance.SetTradebookHistoryConfig();
            }
            catch( Exception e )
            {
                Logger.LogError( "Error while saving TradeBookHistory configuration", e );
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        public void Load( GridView gridView )
        {
            try
            {
                _mutex.WaitOne();

                // With no saved file yet, the grid keeps the layout it already has.
                if( File.Exists( _configFilePath ) )
                {
                    gridView.RestoreLayoutFromXml( _configFilePath );
                }
            }
            catch( Exception e )
            {
                Logger.LogError( "Error while loading TradeBookHistory configuration", e );
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }
    }
}
