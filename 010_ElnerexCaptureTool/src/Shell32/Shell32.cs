/*
 * Declares COM interop interfaces for the shell's automation objects: a Folder yields FolderItems,
 * each FolderItem exposes a link object, and the shell link dual interfaces read and write a
 * shortcut's path, arguments, icon and other fields. For these ComImport dual interfaces the
 * runtime maps members to vtable slots in declaration order, so members must not be reordered or
 * removed. Each DispId selects the automation member used when a call is dispatched late-bound.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace Shell32
{
	#region Shell Link Interfaces

	#region Shell Link Dual Interfaces (IShellLinkDual, IShellLinkDual2)

	//In Platform SDK's SHLOBJ.H, this is described as the "dual" interface
	//hence, the IID is IID_IShellLinkDual and there are helper GUIDs
	//identifying IDispatch and IShellLink interfaces.

	[ComVisible(true), ComImport(), Guid("88A05C00-F000-11CE-8350-444553540000"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IShellLinkDual
	{
		[DispId(0x60020000)]int Application {[DispId(0x60020000)]get; }
		[DispId(0x60020001)]int Parent {[DispId(0x60020001)]get; }
		[DispId(0x60020002)]String Path {[DispId(0x60020002)]get; [DispId(0x60020002)]set; }
		[DispId(0x60020003)]String WorkingDirectory {[DispId(0x60020003)]get; [DispId(0x60020003)]set; }
		[DispId(0x60020004)]String Arguments {[DispId(0x60020004)]get; [DispId(0x60020004)]set; }
		[DispId(0x60020005)]int Hotkey {[DispId(0x60020005)]get; [DispId(0x60020005)]set; }
		[DispId(0x60020006)]int ShowCommand {[DispId(0x60020006)]get; [DispId(0x60020006)]set; }
		[DispId(0x60020007)]String Description {[DispId(0x60020007)]get; [DispId(0x60020007)]set; }
		[DispId(0x60020008)]String ExpandString();
		[DispId(0x60020009)]void Resolve(); 

		[DispId(0x6002000a)]
		void GetIconLocation(out String pbs); 

		[DispId(0x6002000b)]
		void SetIconLocation(String pbs, int iIcon);

		[DispId(0x6002000c)] 
		void Save(object vWhere);
	}

	[ComVisible(true), ComImport(), Guid("317EE249-F12E-11D2-B1E4-00C04F8EEB3E"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IShellLinkDual2 : IShellLinkDual
	{
		/// <summary>
		/// The new keyword hides the inherited Hotkey, so calls through IShellLinkDual2 use this
		/// declaration and its dispatch ID.
		/// </summary>
		[DispId(0x60020008)]
		new int Hotkey  {
			[DispId(0x60020008)]get;
			[DispId(0x60020008)]set;
		}

		#region Hide base Save method
		/// <summary>
		/// Hides the base Save; the optional VARIANT parameter lets callers omit the target.
		/// </summary>
		[DispId(0x6002000f)]
		new void Save([MarshalAs(UnmanagedType.Struct), In, Optional] object vWhere);
		#endregion
	};
	
	#endregion

	#region Shell Folder Interface

	/// <summary>
	/// Outbound definition of the shell's Folder object.
	/// </summary>
	[ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"),
	TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual),
	DefaultMember("Title")]
	public interface Folder
	{
		[DispId(1610743812)]
		FolderItems Items();

		/// <summary>
		/// Dispatch ID 0 makes Title the default member, matching the DefaultMember attribute.
		/// </summary>
		[DispId(0)]
		string Title
		{
			[DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	/// <summary>
	/// Outbound definition of the shell's FolderItems collection object.
	/// </summary>
	[ComImport, Guid("744129E0-CBE5-11CE-8350-444553540000"),
	TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual)]
	public interface FolderItems : IEnumerable
	{
		/// <summary>
		/// The index is passed as a VARIANT and may be omitted.
		/// </summary>
		[DispId(1610743811)]
		FolderItem Item([MarshalAs(UnmanagedType.Struct), In, Optional] object index);
	}

	/// <summary>
	/// Outbound definition of the shell's FolderItem object.
	/// </summary>
	[ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"),
	TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDual),
	DefaultMember("Name")]
	public interface FolderItem
	{
		[DispId(0)]
		string Name
		{
			[DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(0)]
			set;
		}

		/// <summary>
		/// Returned as a late-bound IDispatch object rather than a typed interface.
		/// </summary>
		[DispId(1610743813)]
		object GetLink
		{
			[DispId(1610743813)][return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}

	#endregion

	#endregion
}
