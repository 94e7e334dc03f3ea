/*
 * Loads a file's large shell icon through SHGetFileInfo and owns the returned icon handle until it
 * is destroyed. GetIconFromFile stores the handle in m_hIcon, and Dispose or the finalizer then
 * calls FreeIcon, which passes it to DestroyIcon and resets the field to zero.
 */
namespace Utils
{
	using System;
	using System.Runtime.InteropServices;
	
	public class Shell32
	{
		[DllImport("Shell32.DLL")]

		// icon
		public static extern IntPtr SHGetFileInfo(
			string pszPath,
			uint dwFileAttributes,
			out  SHFILEINFO psfi,
			uint cbFileInfo,
			uint uFlags
			);
	}
	public class User32      
	{   
		[DllImport("User32.DLL")]
		public static extern bool GetIconInfo(  
			IntPtr hIcon,
			out ICONINFO iconinfo  
			);
      
		[DllImport("User32.DLL")]
		public static extern bool DestroyIcon(
			IntPtr hIcon
			);
	}

	// STRUCTURE DEFINITIONS

	public struct ICONINFO
	{         
		public bool fIcon;
		public uint xHotspot;
		public uint yHotspot;
		public IntPtr hbmMask;
		public IntPtr hbmColor;
	}
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	// ICON WRAPPER
	public class IconUtils : IDisposable
	{
		private uint SHGFI_LARGEICON = 0x0;
		private uint SHGFI_ICON = 0x000000100;  
		private IntPtr m_hIcon = IntPtr.Zero;

		public IconUtils()
		{
		}

		~IconUtils()
		{
			FreeIcon();  
		}

		/// <summary>
		/// Destroys the held icon handle now.
		/// </summary>
		public void Dispose()
		{
			FreeIcon();
			GC.SuppressFinalize(this);
		}
        
		public IntPtr GetIconFromFile(string fName)
		{
			IntPtr iRet = IntPtr.Zero;
			SHFILEINFO shInfo;
            
			// SHGFI_ICON asks the shell to fill shInfo.hIcon, and OR-ing in SHGFI_LARGEICON (zero)
			// selects the large size. The struct size tells the shell how long the buffer is.
			iRet = Shell32.SHGetFileInfo(
				fName,
				0,
				out shInfo,
				(uint) Marshal.SizeOf(typeof(SHFILEINFO)),
				SHGFI_ICON|SHGFI_LARGEICON
				);
			// Only a nonzero handle is kept and returned; otherwise the raw SHGetFileInfo result
			// comes back.
			if (shInfo.hIcon != IntPtr.Zero)
			{
				m_hIcon = shInfo.hIcon;
				iRet = m_hIcon;
			}
			
			return iRet;
		}
		private void FreeIcon()
		{
			if (m_hIcon != IntPtr.Zero)
			{
				User32.DestroyIcon(m_hIcon);
				m_hIcon = IntPtr.Zero;
			}        
		}

	}
}
