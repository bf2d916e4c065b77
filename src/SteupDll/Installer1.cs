/*
 * Registers DWG and DXF file associations during setup, as a custom installer action that the
 * installation framework runs because of RunInstaller. Install reads the install folder from the
 * LogicDir context parameter into strLogicDir, lets the base installer finish, then calls
 * MakeFileAssociate, which depends on that field. MakeFileAssociate rebuilds a CADViewer.dwg class
 * key under HKEY_CLASSES_ROOT with an icon and two shell verbs, then points .dwg and .dxf at that
 * class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Collections;
using Microsoft.Win32;

namespace SteupDll
{
    [RunInstaller(true)]
    public partial class Installer1 : Installer
    {
        /// <summary>
        /// Install folder taken from the LogicDir parameter; it is null until Install sets it, and
        /// Path.Combine throws ArgumentNullException if it is still null when MakeFileAssociate
        /// runs.
        /// </summary>
        public string strLogicDir;

        public Installer1()
        {
            InitializeComponent();
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
        }
        public override void Install(IDictionary stateSaver)
        {
            //安装文件所在路径。
            strLogicDir = Context.Parameters["LogicDir"];
            // The base installer runs first, so the registry writes happen only after it returns
            // without throwing.
            base.Install(stateSaver);
            MakeFileAssociate();
        }
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
        }
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        /// <summary>
        /// Any existing class key is removed first so the entries below are written from scratch;
        /// each failed CreateSubKey closes the keys opened so far and returns, which also skips the
        /// .dwg and .dxf mappings at the end.
        /// </summary>
        public void MakeFileAssociate()
        {
            string strAppFileName = Path.Combine(strLogicDir, "互盾CAD转PDF转换器.exe");

            RegistryKey RegCADKey = Registry.ClassesRoot;
            //删除原有的配置.
            RegistryKey oldkey = RegCADKey.OpenSubKey("CADViewer.dwg");
            if (oldkey != null)
            {
                // The read-only handle from the existence check is closed before the whole tree is
                // deleted.
                oldkey.Close();
                RegCADKey.DeleteSubKeyTree("CADViewer.dwg");
            }


            RegistryKey subkey, icokey, shellkey, openkey, cmndkey, playkey;
            // After the delete above, this check finds no key, so the class is built fresh.
            if (RegCADKey.OpenSubKey("CADViewer.dwg", true) == null)
            {
                subkey = RegCADKey.CreateSubKey("CADViewer.dwg");
                if (subkey == null)
                {
                    RegCADKey.Close();
                    return;
                }

                subkey.SetValue("", "CADViewer专用的Dwg文件 ", RegistryValueKind.String);

                icokey = subkey.CreateSubKey("DefaultIcon");
                if (icokey == null)
                {
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                // The icon file is expected to sit in the install folder next to the executable.
                string strIconPath4App = Path.Combine(strLogicDir, "logo.ico");
                icokey.SetValue("", strIconPath4App, RegistryValueKind.String);

                icokey.Close();

                shellkey = subkey.CreateSubKey("shell");
                if (shellkey == null)
                {
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                openkey = shellkey.CreateSubKey("open");
                if (openkey == null)
                {
                    shellkey.Close();
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                // The command value quotes both paths, so with LogicDir C:\App it becomes
                // "C:\App\<app>.exe" "%1", where Windows puts the clicked file's path in place of
                // %1, even if it contains spaces.
                cmndkey = openkey.CreateSubKey("command");
                if (cmndkey == null)
                {
                    openkey.Close();
                    shellkey.Close();
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                //用哪个软件打开DWG
                cmndkey.SetValue("", "\"" + strAppFileName + "\" \"%1\"", RegistryValueKind.String);
                cmndkey.Close();
                openkey.Close();

                // A second verb, play, gets a display label and the same command line as open.
                playkey = shellkey.CreateSubKey("play");
                if (playkey == null)
                {
                    shellkey.Close();
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                playkey.SetValue("", "用互盾CAD转PDF转换器打开", RegistryValueKind.String);
                cmndkey = playkey.CreateSubKey("command");
                if (cmndkey == null)
                {
                    playkey.Close();
                    shellkey.Close();
                    subkey.Close();
                    RegCADKey.Close();
                    return;
                }

                //用哪个软件打开DWG
                cmndkey.SetValue("", "\"" + strAppFileName + "\" \"%1\"", RegistryValueKind.String);
                cmndkey.Close();
                playkey.Close();
                shellkey.Close();
                subkey.Close();

            }
            //关联文件格式
            RegistryKey dwgkey = RegCADKey.OpenSubKey(".dwg", true);
            // An existing extension key is reused and only its default value is overwritten; a
            // missing one is created.
            if (dwgkey == null)
                dwgkey = RegCADKey.CreateSubKey(".dwg");
            dwgkey.SetValue("", "CADViewer.dwg", RegistryValueKind.String);
            dwgkey.Close();

            RegistryKey dxfkey = RegCADKey.OpenSubKey(".dxf", true);
            if (dxfkey == null)
                dxfkey = RegCADKey.CreateSubKey(".dxf");
            // .dxf is mapped to the same class, so both extensions share one icon and command.
            dxfkey.SetValue("", "CADViewer.dwg", RegistryValueKind.String);
            dxfkey.Close();
            RegCADKey.Close();

        }

        /// <summary>
        /// Disposes the container created in InitializeComponent before the base installer cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
