using System;
using BriveDor.ViewModels;
using Xunit;

namespace WpfApp.Tests
{
    public class ProbeTests
    {
        [Fact]
        public void Probe()
        {
            if (System.Windows.Application.Current == null) new System.Windows.Application();
            var vm = new ShellViewModel(new string[0]);
            Assert.NotNull(vm);
        }
    }
}
