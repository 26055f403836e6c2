using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NumMagicCube.Tests
{
    /// <summary>
    /// Each test runs in a new empty working folder, where the program keeps MagicPhoneNum.INI and
    /// reads app.dat.
    /// </summary>
    public abstract class TestFolder : IDisposable
    {
        private readonly string before = Environment.CurrentDirectory;
        protected readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;

        protected TestFolder()
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        public void Dispose()
        {
            string dir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = before;
            Directory.Delete(dir, true);
        }
    }
}
