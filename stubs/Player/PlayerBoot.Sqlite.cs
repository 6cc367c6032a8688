// The host's part of the start (and of the tests' boot, which runs through it): Mono.Data.Sqlite, which the game's sqlite tables load through,
// imports "sqlite3", and the Debian runtime package ships only libsqlite3.so.0; the import is pointed there before the first boot opens a table.
using System.Runtime.InteropServices;

public static partial class PlayerBoot
{
	static PlayerBoot()
	{
		NativeLibrary.SetDllImportResolver(System.Reflection.Assembly.Load("Mono.Data.Sqlite"), (name, assembly, path) =>
			name == "sqlite3" && NativeLibrary.TryLoad("libsqlite3.so.0", out System.IntPtr handle) ? handle : System.IntPtr.Zero);
	}
}
