/*
 * Checks the equality rules used to find duplicates. Import-file records match on their file path
 * with case ignored, while LinkedXrefComparer compares and hashes LinkedXref items by their
 * ObjectId.
 */
using System;
using MelleRia.Cad.PlugIn;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class ComparerTests
    {
        [Fact]
        public void ImportFilesCompareByPathIgnoringCase()
        {
            var info = new ImportFileInfo { filePath = @"D:\Prj\A.dwg" };
            Assert.True(info.Compare(new ImportFileInfo { filePath = @"d:\prj\a.DWG" }));
            Assert.False(info.Compare(new ImportFileInfo { filePath = @"D:\Prj\B.dwg" }));
            // A record with no path never matches one that has a path.
            Assert.False(info.Compare(new ImportFileInfo()));
        }

        [Fact]
        public void FrameReplaceFilesCompareByPathIgnoringCase()
        {
            var info = new FrameReplaceImportFileInfo { filePath = @"D:\Prj\A.dwg" };
            Assert.True(info.Compare(new FrameReplaceImportFileInfo { filePath = @"D:\PRJ\a.dwg" }));
            Assert.False(info.Compare(new FrameReplaceImportFileInfo { filePath = @"D:\Prj\A1.dwg" }));
            // Comparing with null returns false rather than throwing.
            Assert.False(info.Compare(null));
        }

        [Fact]
        public void LinkedXrefsAreEqualByIdAndHashByIt()
        {
            var comparer = new LinkedXrefComparer();
            // ObjectIds are built directly from integer pointers, so no database is needed to test
            // the comparer.
            var a = new LinkedXref { Id = new ObjectId(new IntPtr(42)) };
            var b = new LinkedXref { Id = new ObjectId(new IntPtr(42)) };
            var c = new LinkedXref { Id = new ObjectId(new IntPtr(43)) };
            Assert.True(comparer.Equals(a, b));
            Assert.False(comparer.Equals(a, c));
            // The hash is the ObjectId's underlying value, so an id of 42 hashes to 42.
            Assert.Equal(42, comparer.GetHashCode(a));
            // Unlike the file records, a null LinkedXref makes the comparer throw a plain
            // Exception, both in Equals and in GetHashCode.
            Assert.Throws<Exception>(() => comparer.Equals(a, null));
            Assert.Throws<Exception>(() => comparer.GetHashCode(null));
        }
    }
}
