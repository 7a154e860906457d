/*
 * Code-behind for the main window view. On load it merges firmware product configurations from
 * JSON files in the executable's Firmware folder into the built-in set. Its click handlers start
 * USB RS485 connections through the device scan view model, either at an address the user types or
 * at fixed addresses. When the DataContext changes, the scan view and the status bar get their
 * sub-view models and are activated, and the handlers rely on that ViewModel being set.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.ViewModels;
using torsaTix.PC.ViewModels;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.Core.Services;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.Views.Probe;


namespace torsaTix.PC.Views
{
    [MvxViewFor(typeof(MainViewModel))]
    public partial class MainView : MvxWpfView
    {
        protected MainViewModel ViewModel => DataContext as MainViewModel;

        public MainView()
        {
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        async void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Yields so the file loading below resumes later on the UI thread instead of running
            // inside the Loaded event dispatch.
            await Task.Delay(1);

            // Load built-in
            var productConfigs = ProductConfig.ProductConfigs;
            var deviceService = Mvx.Resolve<IBleDeviceService>();

             // Load external
             var folder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Firmware\\";

            // Any exception, such as a missing Firmware folder or an unparsable JSON file, ends
            // the loop without a message, and entries stored before it remain.
            try
            {
                var files = Directory.EnumerateFiles(folder, "*.json", SearchOption.TopDirectoryOnly);
                foreach (var filename in files)
                {
                    var json = File.ReadAllText(filename);
                    var productConfig = ProductConfig.FromJson(json);
                    // Keyed by the config's PN, so a file whose PN matches a built-in product
                    // replaces that entry, and among files sharing a PN the last one enumerated
                    // wins.
                    productConfigs[(ProductId)productConfig.PN] = productConfig;
            }
            }
        catch(System.Exception)
            {
            }
        }
        private void MainView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DeviceScanView.DataContext = ViewModel.DeviceScanViewModel;
            ViewModel.DeviceScanViewModel.OnActivated();

            ConnectionStatusBar.DataContext = ViewModel.ConnectionStatusBarViewModel;
            ViewModel.ConnectionStatusBarViewModel.OnActivated();
        }

        private async void ConnectRs485Address_OnClick(object sender, RoutedEventArgs e)
        {
            var userDialogs = Mvx.Resolve<IUserDialogs>();

            // MaxLength 3 is enough for every valid address, and the range is checked only after
            // the dialog closes with OK.
            var result = await userDialogs.PromptAsync(new PromptConfig
            {
                IsCancellable = true,
                OkText = Properties.Resources.MainView_Str_75_0_0,
                InputType = InputType.DecimalNumber,
                Title = Properties.Resources.MainView_Str_77_0_1,
                Message = Properties.Resources.MainView_Str_78_0_2,
                MaxLength = 3
            });

            if (result.Ok)
            {
                var value = result.Value;
                var address = Byte.MaxValue;
                // Only 1 through 240 pass. For example, "0", "241", "300" (too large for a byte)
                // or non-numeric text all lead to the error box, while "12" connects at address
                // 12.
                if (Byte.TryParse(value, out address) && address > 0 && address < 241)
                {
                    await ViewModel.DeviceScanViewModel.ConnectUsbRS485(address);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.MainView_Str_93_0_3, Properties.Resources.MainView_Str_77_0_1, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private async void Disconnect(object sender, RoutedEventArgs e)
        {
            // Marks the status bar disconnected and disables its disconnect option before asking
            // the scan view model to disconnect.
            ViewModel.ConnectionStatusBarViewModel.BleAdapterStatus = "Disconnected";
            ViewModel.ConnectionStatusBarViewModel.IsDisconnectClickable = false;
            ViewModel.DeviceScanViewModel.Disconnect();
        }

         /// <summary>
         /// These handlers skip the prompt and connect at a fixed address, 10 through 15, as each
         /// handler's name shows.
         /// </summary>
         private async void ST500_10_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(10);
         }

         private async void ST710_11_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(11);
         }

         private async void ST711_12_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(12);
         }

         private async void ST712_13_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(13);
         }

         private async void ST720_14_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(14);
         }

         private async void ST730_15_OnClick(object sender, RoutedEventArgs e)
         {
             await ViewModel.DeviceScanViewModel.ConnectUsbRS485(15);
         }

        private void ST71XBoot_Click(object sender, RoutedEventArgs e)
        {
            // Owned by the main window and shown modally, so this handler waits in ShowDialog
            // until the boot window closes.
            var st71xBootWindow = new ST71XBootWindow
            {
                Owner = Application.Current.MainWindow
            };
            st71xBootWindow.ShowDialog();
        }
    }
}
