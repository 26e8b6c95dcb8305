using System.Collections.Generic;
using RenvoTro.ViewModel;
using Xunit;

namespace RenvoTro.Tests
{
    public class NotifyIconViewModelTests
    {
        /// <summary>
        /// The tray icon's clicks reach MainWindow.ChangePage as a page change with the codes it
        /// handles: 45060 shows the main window, 45061 shuts the program down.
        /// </summary>
        [Fact]
        public void TrayCommandsSendTheCodesTheMainWindowHandles()
        {
            var vm = new NotifyIconViewModel();
            var sent = new List<object[]>();
            vm.MessagesHandlerEvent += (sender, model, obj) => sent.Add(new[] { sender, model, obj });

            vm.LeftClickCommand.Execute(null);
            vm.DoubleClickCommand.Execute(null);
            vm.ExitApplicationCommand.Execute(null);

            Assert.Equal(3, sent.Count);
            Assert.All(sent, m => Assert.Equal(1, (int)m[0]));
            Assert.Equal(45060, (int)sent[0][1]);
            Assert.Equal(45060, (int)sent[1][1]);
            Assert.Equal(45061, (int)sent[2][1]);
        }
    }
}
