/*
 * Switches the process working directory to a new temporary folder, and on Dispose restores the
 * old one and deletes the folder. Tests run one at a time because the working directory is
 * process-wide.
 */
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

sealed class TempCwd : IDisposable
{
    readonly string old = Environment.CurrentDirectory;
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "glt_" + Guid.NewGuid().ToString("N"));
    public TempCwd()
    {
        Directory.CreateDirectory(Dir);
        Environment.CurrentDirectory = Dir;
    }
    public void Dispose()
    {
        Environment.CurrentDirectory = old;
        Directory.Delete(Dir, true);
    }
}
