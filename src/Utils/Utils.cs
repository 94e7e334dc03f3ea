namespace Utils
{
	using System.Runtime.InteropServices;
	
	public class Shell32
	{
		[DllImport("Shell32.DLL")]

		// icon
		public static extern int SHGetFileInfo(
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
			uint hIcon,
			out ICONINFO iconinfo  
			);
      
		[DllImport("User32.DLL")]
		public static extern bool DestroyIcon(
			uint hIcon
			);
	}

	// STRUCTURE DEFINITIONS

	public struct ICONINFO
	{         
		public bool fIcon;
		public uint xHotspot;
		public uint yHotspot;
		public uint hbmMask;
		public uint hbmColor;
	}
	public struct SHFILEINFO
	{
		public uint hIcon;
		public int iIcon;
		public uint dwAttributes;
		public string szDisplayName;
		public string szTypeName;
	}

	// ICON WRAPPER
	public class IconUtils
	{
		private uint SHGFI_LARGEICON = 0x0;
		private uint SHGFI_ICON = 0x000000100;  
		private uint m_hIcon = 0;

		public IconUtils()
		{
		}

		/// <summary>
		/// Destroys the held icon handle when the object is finalized.
		/// </summary>
		~IconUtils()
		{
			FreeIcon();  
		}
        
		/// <summary>
		/// Returns the large shell icon handle for the file, or the raw SHGetFileInfo result when
		/// no icon is returned. The handle is kept so it can be destroyed later.
		/// </summary>
		public int GetIconFromFile(string fName)
		{
			int iRet = 0;
			SHFILEINFO shInfo;
            
			iRet = Shell32.SHGetFileInfo(
				fName,
				0,
				out shInfo,
				0,
				SHGFI_ICON|SHGFI_LARGEICON
				);
			if (shInfo.hIcon != 0)
			{
				// Only the most recent handle is tracked; a second call replaces it without
				// destroying the earlier one.
				m_hIcon = shInfo.hIcon;
				iRet = (int) m_hIcon;
			}
			
			return iRet;
		}
		private void FreeIcon()
		{
			if (m_hIcon != 0)
			{
				User32.DestroyIcon(m_hIcon);
				m_hIcon = 0;
			}        
		}

	}
}
