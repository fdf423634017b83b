using System.IO;
using System.Linq;
using MediaManager.Model;
using Xunit;

namespace MediaManager.Tests;

public class FilePathInfoTests : TestHost
{
    /// <summary>
    /// The first root is the temporary folder.
    /// </summary>
    RootDirectory Root => Device.RootDirectories[0];

    static string[] Names(FilePathInfo info) => info.SubNames.Select(n => n.Original).ToArray();

    [Fact]
    public void MediaFilePathInfo_NameSubNamesAndParents()
    {
        var file = NewMediaFile(Path.Combine("A", "b.mp3"));
        var info = file.PathInfo;
        Assert.Same(Root, info.RootDirectory);
        // Sub names hold only the parts below the root.
        Assert.Equal(new[] { "A", "b.mp3" }, Names(info));
        Assert.Equal(("b.mp3", "b", ".mp3"), (info.Name.Original, info.NameWithoutExtension, info.Extension));

        var parent = info.Parent;
        Assert.Equal("A", parent.Name.Original);
        Assert.Equal(new[] { "A" }, Names(parent));
        var root = parent.Parent;
        // The root's own info has its folder name, no sub names and no parent.
        Assert.Equal(Path.GetFileName(Folder), root.Name.Original);
        Assert.Empty(root.SubNames);
        Assert.Equal(Folder, root.FullPath);
        Assert.Null(root.Parent);
        Assert.Equal(root, FilePathInfo.New(new MediaFile { Path = Folder, Device = Device }));

        // A sibling folder whose name only starts with the root's name is not under the root. It
        // gives no root, an empty name and a null path.
        file.Path = Folder + "x" + Path.DirectorySeparatorChar + "c.mp3";
        Assert.Null(file.PathInfo.RootDirectory);
        Assert.Same(NormalizedString.Empty, file.PathInfo.Name);
        Assert.Null(file.PathInfo.FullPath);
        file.Path = Path.Combine(Folder, "c.mp3");
        Assert.Equal(new[] { "c.mp3" }, Names(file.PathInfo));
        // Without a device there is no root.
        file.Device = null;
        Assert.Null(file.PathInfo.RootDirectory);
    }

    [Fact]
    public void Contains_IsStrictAndIgnoresCaseAndSpaces()
    {
        var file = NewMediaFile(Path.Combine("A", "b.mp3")).PathInfo;
        var root = FilePathInfo.New(Root);
        // " a " matches "A", because names ignore case and surrounding spaces.
        var folder = FilePathInfo.Combine(root, " a ".ToNormalizedString());
        Assert.True(folder.Contains(file));
        Assert.True(root.Contains(file));
        // Contains is strict: nothing contains itself, and a file never contains its folder.
        Assert.False(file.Contains(file));
        Assert.False(file.Contains(folder));
        Assert.False(FilePathInfo.Combine(root, "B".ToNormalizedString()).Contains(file));

        var other = new Device();
        other.RootDirectories.Add(new RootDirectory(Path.Combine(Folder, "X")));
        var otherFile = new MediaFile { Path = NewFile(Path.Combine("X", "A", "c.mp3")), Device = other }.PathInfo;
        Assert.Equal(new[] { "A", "c.mp3" }, Names(otherFile));
        // The sub names match, but the paths sit under different roots, so neither contains the
        // other.
        Assert.False(file.Parent.Contains(otherFile));
    }

    [Fact]
    public void Equals_ComparesTheNormalizedFullPath()
    {
        var info = NewMediaFile(Path.Combine("A", "b.mp3")).PathInfo;
        var same = FilePathInfo.Combine(FilePathInfo.Combine(FilePathInfo.New(Root), "a".ToNormalizedString()), "B.MP3".ToNormalizedString());
        // Equality goes by the normalized full path, so "A/b.mp3" and "a/B.MP3" are equal and hash
        // alike.
        Assert.Equal(info, same);
        Assert.Equal(info.GetHashCode(), same.GetHashCode());
        Assert.NotEqual(info, same.Parent);
        Assert.NotEqual(info, FilePathInfo.Combine(same.Parent, "b.mp4".ToNormalizedString()));
    }

    [Fact]
    public void New_ExpressesNestedRootUnderItsParentRoot()
    {
        Directory.CreateDirectory(Path.Combine(Folder, "B"));
        var nested = new RootDirectory(Path.Combine(Folder, "B"));
        var root = Root;
        // The nested root is expressed as sub name "B" under its parent root.
        var info = FilePathInfo.New(nested, root);
        Assert.Same(root, info.RootDirectory);
        Assert.Equal(new[] { "B" }, Names(info));
        Assert.Equal(FilePathInfo.Combine(FilePathInfo.New(root), "b".ToNormalizedString()), info);

        // Though the nested root is first in the list, the file is still expressed under the outer
        // root.
        Device.RootDirectories.Insert(0, nested);
        var file = NewMediaFile(Path.Combine("B", "c.mp3")).PathInfo;
        Assert.Same(root, file.RootDirectory);
        Assert.Equal(info, file.Parent);
        Assert.True(info.Contains(file));

        var alone = FilePathInfo.New(nested);
        Assert.Same(nested, alone.RootDirectory);
        Assert.Empty(alone.SubNames);
        Assert.Equal("B", alone.Name.Original);
        // A parent root that does not hold the nested one, or a root paired with itself, gives no
        // sub names.
        Assert.Empty(FilePathInfo.New(nested, new RootDirectory(Path.Combine(Folder, "C"))).SubNames);
        Assert.Empty(FilePathInfo.New(root, root).SubNames);
    }
}
