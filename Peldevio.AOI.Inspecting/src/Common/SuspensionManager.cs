using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml.Controls;

namespace Peldevio.AOI.Inspecting.Common
{
    /// <summary>
    /// SuspensionManager captures global session state to simplify process lifetime management
    /// for an application: the navigation state of the registered frames is saved on suspending
    /// and restored after a terminated run.
    /// </summary>
    internal sealed class SuspensionManager
    {
        /// <summary>
        /// The file lives in the app's local folder.
        /// </summary>
        private const string sessionStateFilename = "_sessionState.xml";
        private static Dictionary<string, object> _sessionState = new Dictionary<string, object>();
        private static Dictionary<string, Frame> _registeredFrames = new Dictionary<string, Frame>();

        private static string SessionStateFile
        {
            get { return Path.Combine(ApplicationData.Current.LocalFolder.Path, sessionStateFilename); }
        }

        /// <summary>
        /// Registers a Frame instance to allow its navigation history to be saved to and
        /// restored from SessionState under the given key.
        /// </summary>
        public static void RegisterFrame(Frame frame, String sessionStateKey)
        {
            // Registering an existing key again replaces the earlier frame.
            _registeredFrames[sessionStateKey] = frame;
        }

        /// <summary>
        /// Save the current SessionState, with the navigation state of every registered frame.
        /// </summary>
        public static async Task SaveAsync()
        {
            try
            {
                foreach (var frame in _registeredFrames)
                {
                    // Keys look like "Navigation-AppFrame"; RestoreAsync looks them up with the
                    // same prefix.
                    _sessionState["Navigation-" + frame.Key] = frame.Value.GetNavigationState();
                }

                // Serializing into memory first means a serializer failure leaves the previous
                // file untouched.
                var sessionData = new MemoryStream();
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                serializer.WriteObject(sessionData, _sessionState);

                Directory.CreateDirectory(Path.GetDirectoryName(SessionStateFile));
                await File.WriteAllBytesAsync(SessionStateFile, sessionData.ToArray());
            }
            catch (Exception e)
            {
                // Every failure is wrapped in one exception type, which is the type App catches
                // when restoring.
                throw new SuspensionManagerException(e);
            }
        }

        /// <summary>
        /// Restores previously saved SessionState and the navigation state of the registered frames.
        /// </summary>
        public static async Task RestoreAsync()
        {
            // The state is reset before reading, so a failed read leaves it empty rather than
            // stale.
            _sessionState = new Dictionary<string, object>();

            try
            {
                var bytes = await File.ReadAllBytesAsync(SessionStateFile);
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                _sessionState = (Dictionary<string, object>)serializer.ReadObject(new MemoryStream(bytes));

                foreach (var frame in _registeredFrames)
                {
                    object state;
                    // A frame with no saved entry keeps its current navigation state.
                    if (_sessionState.TryGetValue("Navigation-" + frame.Key, out state))
                    {
                        // The value must be the string produced by GetNavigationState in
                        // SaveAsync.
                        frame.Value.SetNavigationState((string)state);
                    }
                }
            }
            catch (Exception e)
            {
                throw new SuspensionManagerException(e);
            }
        }
    }

    public class SuspensionManagerException : Exception
    {
        public SuspensionManagerException(Exception e)
            : base("SuspensionManager failed", e)
        {
        }
    }
}
