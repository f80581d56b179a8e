using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ALRADOR.Models.Interfaces;
using ALRADOR.Rhinoceros.Hosts;
using ALRADOR.Utils;
using ALRADOR.ViewModels.Controls;
using ALRADOR.ViewModels.ViewModels;
using Rhino;
using Rhino.DocObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALRADOR.Tests
{
    /// <summary>
    /// Does around the tests what Rhino and the panel host do: the licence stand-in, a new active
    /// document, and the panel's view model joined to RhinoMethods as BRATETIAWpfHost joins it.
    /// </summary>
    public static class TestHost
    {
        public const string Standards = "[('uuid', 'a1'), ('name', 'Block A'), ('alrador_type', 'building'), ('area', '12.346')]";
        public const string UserData = "[('Cost', '100.5')]";

        public static readonly string LicensePath = Misc.GetLocalPath(new LicenseVM().FileName);

        static LicenseServer.LicenseServer _server;

        public static LicenseServer.LicenseServer Server => _server ?? (_server = new LicenseServer.LicenseServer(FreePort()));

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Points the licence check at the stand-in, removes the cached licence and layout files, and
        /// makes a new active document, "Site.3dm".
        /// </summary>
        public static RhinoDoc NewDocument()
        {
            Environment.SetEnvironmentVariable("ALRADOR_LICENSE_URL", Server.Url);
            File.Delete(LicensePath);
            File.Delete(Misc.GetLocalPath(new BrandingVM().LayoutFileName));
            return RhinoDoc.Create("Site.3dm");
        }

        /// <summary>
        /// Starts the panel as BRATETIAWpfHost does, and waits for its first licence check. As on
        /// Rhino's UI thread, the check finishes only after the host (and the test) joined.
        /// </summary>
        public static async Task<MainViewModel> StartPanel(RhinoDoc doc, Action<MainViewModel> join = null)
        {
            var ui = new UiThread();
            var previous = SynchronizationContext.Current;
            MainViewModel vm;
            do
            {
                SynchronizationContext.SetSynchronizationContext(ui);
                try
                {
                    vm = new MainViewModel(doc.Name);
                    JoinHost(vm);
                    join?.Invoke(vm);
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
            // The service can answer before the check awaits it, which ends the check inside the
            // constructor, before anyone joined: then the panel is started again. A cached licence
            // always ends it there.
            while (vm.SelectObjectsCommand != null && !File.Exists(LicensePath));
            await WaitFor(() => vm.SelectObjectsCommand != null, ui.RunPosted);
            return vm;
        }

        /// <summary>
        /// Subscribes the host's handlers as its constructor does; the constructor itself needs WPF
        /// for the MainView it hosts.
        /// </summary>
        public static void JoinHost(MainViewModel vm)
        {
            var host = (BRATETIAWpfHost)FormatterServices.GetUninitializedObject(typeof(BRATETIAWpfHost));
            vm.SelectTriggered += host.SelectTriggered;
            vm.AutoRefreshTriggered += host.AutoRefresh;
            vm.LicenseInfoTriggered += host.LicenseInfo;
            vm.LaunchErrorLicenseTriggered += host.LaunchErrorLicense;
            vm.LaunchErrorEmptyLicenseTriggered += host.LaunchErrorEmptyLicense;
            vm.FilterObjectsTriggered += host.FilterObjects;
            vm.ShowALRADORDocumentObjectsTriggered += host.ShowALRADORDocumentObjects;
            vm.HideALRADORDocumentObjectsTriggered += host.HideALRADORDocumentObjects;
            vm.ShowAllDocumentObjectsTriggered += host.ShowAllDocumentObjects;
            vm.SelectItemsTriggered += host.SelectItem;
            vm.ColorsVM.MakeRhinoLayersTriggered += host.MakeRhinoLayers;
        }

        public static async Task WaitFor(Func<bool> condition, Action pump = null)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                await Task.Delay(10);
                pump?.Invoke();
            }
        }

        /// <summary>
        /// Adds an object whose user dictionary holds the given key and value pairs.
        /// </summary>
        public static Guid AddObject(RhinoDoc doc, params string[] keysAndValues)
        {
            var attributes = new ObjectAttributes();
            for (int i = 0; i < keysAndValues.Length; i += 2)
                attributes.UserDictionary.Set(keysAndValues[i], keysAndValues[i + 1]);
            return doc.Objects.Add(attributes);
        }

        /// <summary>
        /// Runs the action and returns what it wrote to the console.
        /// </summary>
        public static async Task<string> Console(Func<Task> action)
        {
            var old = System.Console.Out;
            var writer = new StringWriter();
            System.Console.SetOut(TextWriter.Synchronized(writer));
            try
            {
                await action();
            }
            finally
            {
                System.Console.SetOut(old);
            }
            return writer.ToString();
        }
    }

    /// <summary>
    /// Stands in for the UI thread: what is posted to it runs only when RunPosted is called.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        private readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue(() => d(state));

        public void RunPosted()
        {
            var previous = Current;
            SetSynchronizationContext(this);
            while (_posted.TryDequeue(out var action))
                action();
            SetSynchronizationContext(previous);
        }
    }

    /// <summary>
    /// A prompt window that only records that it was closed.
    /// </summary>
    public class FakeView : ICloseable
    {
        public bool Closed { get; private set; }

        public void Close()
        {
            Closed = true;
        }
    }
}
