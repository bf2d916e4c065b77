/*
 * Tests run Installer1 against the real registry classes root. Each test builds a fresh installer
 * with its own InstallContext, sets LogicDir or leaves it unset, calls Install or Uninstall, and
 * reads back the keys' default values. The constructor clears the ProgId and both extension keys
 * first, so no test sees another's writes.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using Microsoft.Win32;
using SteupDll;
using Xunit;

namespace SteupDll.Tests
{
    public class Installer1Tests
    {
        const string Exe = "互盾CAD转PDF转换器.exe";

        /// <summary>
        /// xUnit creates a new instance for each test, so this cleanup runs before every test;
        /// passing false means a missing key raises no error.
        /// </summary>
        public Installer1Tests()
        {
            foreach (string name in new[] { "CADViewer.dwg", ".dwg", ".dxf" })
                Registry.ClassesRoot.DeleteSubKeyTree(name, false);
        }

        /// <summary>
        /// A null logicDir leaves LogicDir unset, which is the case the ArgumentNullException test
        /// relies on.
        /// </summary>
        static Installer1 NewInstaller(string logicDir)
        {
            Installer1 installer = new Installer1();
            installer.Context = new InstallContext();
            if (logicDir != null)
                installer.Context.Parameters["LogicDir"] = logicDir;
            return installer;
        }

        /// <summary>
        /// Returns the key's default (unnamed) value, or null when the key does not exist.
        /// </summary>
        static object Read(string key)
        {
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(key))
                return k == null ? null : k.GetValue("");
        }

        [Fact]
        public void InstallWritesTheProgIdAndAssociatesDwgAndDxf()
        {
            string dir = "/tmp/互盾 安装";
            NewInstaller(dir).Install(new Hashtable());

            // For "/opt/new", this gives the quoted "/opt/new/" plus Exe, then a quoted %1
            // argument.
            string command = "\"" + dir + "/" + Exe + "\" \"%1\"";
            // The trailing space is part of the expected value.
            Assert.Equal("CADViewer专用的Dwg文件 ", Read("CADViewer.dwg"));
            Assert.Equal(dir + "/logo.ico", Read(@"CADViewer.dwg\DefaultIcon"));
            Assert.Equal(command, Read(@"CADViewer.dwg\shell\open\command"));
            Assert.Equal("用互盾CAD转PDF转换器打开", Read(@"CADViewer.dwg\shell\play"));
            Assert.Equal(command, Read(@"CADViewer.dwg\shell\play\command"));
            Assert.Equal("CADViewer.dwg", Read(".dwg"));
            Assert.Equal("CADViewer.dwg", Read(".dxf"));
        }

        [Fact]
        public void ReinstallDeletesTheEarlierProgIdTree()
        {
            // Install never writes this subkey, so its absence afterwards shows the old tree was
            // deleted rather than overwritten.
            Registry.ClassesRoot.CreateSubKey(@"CADViewer.dwg\shell\edit").Close();
            NewInstaller("/opt/new").Install(new Hashtable());

            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CADViewer.dwg\shell\edit"));
            Assert.Equal("\"/opt/new/" + Exe + "\" \"%1\"", Read(@"CADViewer.dwg\shell\open\command"));
            Assert.Equal("\"/opt/new/" + Exe + "\" \"%1\"", Read(@"CADViewer.dwg\shell\play\command"));
        }

        [Fact]
        public void InstallWithoutLogicDirThrowsBeforeWriting()
        {
            Assert.Throws<ArgumentNullException>(() => NewInstaller(null).Install(new Hashtable()));
            // The throw must come before any extension key is written.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".dwg"));
        }

        [Fact]
        public void UninstallCompletesAndLeavesTheAssociation()
        {
            Installer1 installer = NewInstaller("/opt/app");
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Uninstall(state);

            Assert.Equal("CADViewer.dwg", Read(".dwg"));
        }
    }
}
