/*
 * Unit tests for the shared helpers: AbccTypes byte conversion, enum and query-string helpers, a
 * list view, spreadsheet cell names, property ordering, task contexts, a timer and speech. Each
 * test fixes results, empty and out-of-range cases and the exception type for bad input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORRELIO.Common;
using Xunit;

namespace Tests
{
    public class AbccTypesTests
    {
        [Fact]
        public void SupportedTypesHaveTheirFieldbusSizes()
        {
            // The size list follows the order of SupportedTypes, so reordering that collection
            // changes this expectation.
            Assert.Equal(12, AbccTypes.SupportedTypes.Count);
            Assert.Equal(new[] { 1, 1, 2, 4, 8, 1, 2, 4, 8, 1, 1, 4 }, AbccTypes.SupportedTypes.Select(AbccTypes.GetFieldbusSizeOfType));
            Assert.False(AbccTypes.IsSupportedType(typeof(double)));
            // An unsupported type and a null type both raise ArgumentException rather than
            // returning a size.
            Assert.Throws<ArgumentException>(() => AbccTypes.GetFieldbusSizeOfType(typeof(double)));
            Assert.Throws<ArgumentException>(() => AbccTypes.GetFieldbusSizeOfType(null));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ValuesGoToBytesAndBackInEitherByteOrder(bool littleEndian)
        {
            // One value per supported type, reaching sign bits and high ranges, plus a non-ASCII
            // string.
            var values = new object[] { true, (sbyte)-2, (short)-300, 0x01020304, -5L, (byte)200, (ushort)60000, 4000000000u, ulong.MaxValue - 1, 'Z', "Hé", 1.5f };
            foreach (var value in values)
            {
                var bytes = AbccTypes.ConvertToBytes(value, littleEndian).ToList();
                // Both read overloads, IList and IReadOnlyList, must give back the original value.
                Assert.Equal(value, AbccTypes.ConvertFromBytes((IList<byte>)bytes, value.GetType(), littleEndian));
                Assert.Equal(value, AbccTypes.ConvertFromBytes((IReadOnlyList<byte>)bytes.AsReadOnly(), value.GetType(), littleEndian));
            }

            // 0x01020304 shows the order: little-endian puts the low byte 4 first, big-endian the
            // high byte 1.
            Assert.Equal(littleEndian ? new byte[] { 4, 3, 2, 1 } : new byte[] { 1, 2, 3, 4 }, AbccTypes.ConvertToBytes(0x01020304, littleEndian));
            // 1.5f is 0x3FC00000 in IEEE 754 single precision, so its bytes reverse like the
            // int's.
            Assert.Equal(littleEndian ? new byte[] { 0, 0, 0xC0, 0x3F } : new byte[] { 0x3F, 0xC0, 0, 0 }, AbccTypes.ConvertToBytes(1.5f, littleEndian));
        }

        [Fact]
        public void SequencesGoToBytesElementByElement()
        {
            Assert.Equal(new byte[] { 0, 1, 0, 2 }, AbccTypes.ConvertToBytes(new short[] { 1, 2 }, false));
            // A bool or char takes one byte each; 'A' and 'B' give their ASCII codes.
            Assert.Equal(new byte[] { 1, 0, 1 }, AbccTypes.ConvertToBytes(new[] { true, false, true }, true));
            Assert.Equal(new byte[] { 0x41, 0x42 }, AbccTypes.ConvertToBytes(new[] { 'A', 'B' }, true));
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, AbccTypes.ConvertToBytes(new ulong[] { 1 }, true));
            Assert.Equal(new byte[] { 0x3F, 0xC0, 0, 0 }, AbccTypes.ConvertToBytes(new[] { 1.5f }, false));
            Assert.Empty(AbccTypes.ConvertToBytes(new int[0], true));
        }

        [Fact]
        public void UnsupportedTypesAndWrongByteCountsAreRefused()
        {
            // A double is refused either way: NotImplementedException on writing,
            // ArgumentException on reading.
            Assert.Throws<NotImplementedException>(() => AbccTypes.ConvertToBytes(2.5, true));
            Assert.Throws<ArgumentNullException>(() => AbccTypes.ConvertToBytes(null, true));
            // Three bytes cannot make a four-byte int, so the byte count must match the type's
            // size.
            Assert.Throws<ArgumentException>(() => AbccTypes.ConvertFromBytes((IList<byte>)new byte[] { 1, 2, 3 }, typeof(int), true));
            Assert.Throws<ArgumentException>(() => AbccTypes.ConvertFromBytes((IReadOnlyList<byte>)new byte[8], typeof(double), true));
            Assert.Throws<ArgumentNullException>(() => AbccTypes.ConvertFromBytes((IList<byte>)null, typeof(int), true));
            // Zero bytes read back as the empty string.
            Assert.Equal(string.Empty, AbccTypes.ConvertFromBytes((IList<byte>)new byte[0], typeof(string), true));
        }
    }

    public class UtilityTests
    {
        private enum Colour
        {
            [Description("Bright red")]
            Red = 1,
            Green = 2
        }

        private class Sample
        {
            public int Count { get; set; }

            public string Name { get; set; }
        }

        [Fact]
        public void EnumValuesGoToTheirDescriptionAndBack()
        {
            Assert.Equal("Bright red", Utility.GetEnumDescription(Colour.Red));
            Assert.Equal("Green", Utility.GetEnumDescription(Colour.Green));
            Assert.Equal("3", Utility.GetEnumDescription((Colour)3));
            Assert.Equal(Colour.Red, Utility.GetEnumValueFromDescription<Colour>("Bright red"));
            Assert.Equal(Colour.Green, Utility.GetEnumValueFromDescription<Colour>("Green"));
            // Once a member has a description, only that description matches, so "Red" is unknown;
            // a non-enum type is refused too.
            Assert.Throws<ArgumentException>(() => Utility.GetEnumValueFromDescription<Colour>("Red"));
            Assert.Throws<ArgumentException>(() => Utility.GetEnumValueFromDescription<int>("Red"));

            Assert.True(Utility.TryGetEnumValueFromDescription("Bright red", out Colour found));
            Assert.Equal(Colour.Red, found);
            // On failure the out value is reset to default(Colour), 0, which names no member.
            Assert.False(Utility.TryGetEnumValueFromDescription("Blue", out found));
            Assert.Equal(default(Colour), found);
        }

        [Fact]
        public void HexDumpCountDistinctAndQueryStrings()
        {
            Assert.Equal("00 7F FF", Utility.HexDump(new byte[] { 0, 127, 255 }));
            Assert.Equal(string.Empty, Utility.HexDump(new byte[0]));
            Assert.Throws<ArgumentNullException>(() => Utility.HexDump(null));

            // Counts follow first appearance: "a" twice, then "b" once.
            Assert.Equal(new[] { Tuple.Create("a", 2), Tuple.Create("b", 1) }, Utility.CountDistinct(new[] { "a", "b", "a" }));

            var parameters = new[] { new KeyValuePair<string, object>("offset", 0), new KeyValuePair<string, object>("skip", null), new KeyValuePair<string, object>("a b", "x&y") };
            // A null-valued pair is left out, the rest are URL-encoded (space to +, & to %26)
            // after a leading ?; no pairs give an empty string.
            Assert.Equal("?offset=0&a+b=x%26y", parameters.AsHttpGetQueryString());
            Assert.Equal(string.Empty, new KeyValuePair<string, object>[0].AsHttpGetQueryString());
        }

        [Fact]
        public void TryDeleteFileReturnsTheErrorInsteadOfThrowing()
        {
            string path = Path.GetTempFileName();
            // Success and an already missing file both return null; the empty path's failure comes
            // back as the exception object.
            Assert.Null(Utility.TryDeleteFile(path));
            Assert.False(File.Exists(path));
            Assert.Null(Utility.TryDeleteFile(path));
            Assert.IsType<ArgumentException>(Utility.TryDeleteFile(string.Empty));
        }

        [Fact]
        public void WaitOrBreakAllBreaksOnlyForTheChosenOutcomes()
        {
            var running = new TaskCompletionSource<bool>();
            var faulted = Task.FromException(new InvalidOperationException());
            var canceled = Task.FromCanceled(new CancellationToken(true));

            Assert.True(Utility.WaitOrBreakAll(new[] { Task.CompletedTask }, -1, CancellationToken.None, WaitOrBreakOptions.BreakForNone));
            // A timeout that expires with a task still running returns false instead of throwing.
            Assert.False(Utility.WaitOrBreakAll(new[] { running.Task }, 50, CancellationToken.None, WaitOrBreakOptions.BreakForFault));
            // With BreakForFault the fault ends the wait at once with OperationCanceledException,
            // though the other task never completes.
            Assert.Throws<OperationCanceledException>(() => Utility.WaitOrBreakAll(new[] { running.Task, faulted }, 5000, CancellationToken.None, WaitOrBreakOptions.BreakForFault));
            Assert.Throws<OperationCanceledException>(() => Utility.WaitOrBreakAll(new[] { running.Task, canceled }, 5000, CancellationToken.None, WaitOrBreakOptions.BreakForCancellation));
            // When faults are not a break reason, the fault surfaces wrapped in
            // AggregateException.
            Assert.Throws<AggregateException>(() => Utility.WaitOrBreakAll(new[] { faulted }, 5000, CancellationToken.None, WaitOrBreakOptions.BreakForCancellation));
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.WaitOrBreakAll(new Task[0], -2, CancellationToken.None, WaitOrBreakOptions.BreakForNone));
        }

        [Fact]
        public void GenericListsEnumsAndPropertyNames()
        {
            var list = Utility.CreateGenericListOfType(typeof(int));
            // Behind the list is a real List<int>, so adding a string through the non-generic
            // interface fails.
            Assert.IsType<List<int>>(list);
            Assert.Throws<ArgumentException>(() => list.Add("text"));

            Assert.Equal(Colour.Green, ((byte)2).ToEnum<Colour>());
            Assert.Equal(Colour.Red, 1.ToEnum<Colour>());
            Assert.Throws<InvalidOperationException>(() => 1.ToEnum<int>());

            // A member-access lambda gives the property name, with or without a parameter; a
            // method call is refused.
            Assert.Equal("Count", Utility.GetPropertyName<Sample>(item => item.Count));
            Assert.Equal("Name", Utility.GetPropertyName<Sample>(item => item.Name));
            var sample = new Sample();
            Assert.Equal("Name", Utility.GetPropertyName(() => sample.Name));
            Assert.Throws<ArgumentException>(() => Utility.GetPropertyName<Sample>(item => item.ToString()));
        }
    }

    public class CollectionAndSpreadsheetTests
    {
        [Fact]
        public void ReadOnlyListSegmentShowsItsPartOfTheList()
        {
            var source = new List<int> { 10, 11, 12, 13, 14 };
            var segment = new ReadOnlyListSegment<int>(source, 1, 3);

            Assert.Equal(new[] { 11, 12, 13 }, segment);
            Assert.Equal(12, segment[1]);
            // The segment is a view over the source, not a copy: changing source[2] changes
            // segment[1].
            source[2] = 99;
            Assert.Equal(99, segment[1]);
            // Offset 4 with count 0 sits at the end; offset 5 on five items is out of range even
            // with count 0, as is 3 + 3 > 5.
            Assert.Empty(new ReadOnlyListSegment<int>(source, 4, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ReadOnlyListSegment<int>(source, 5, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ReadOnlyListSegment<int>(source, 3, 3));
            Assert.Throws<ArgumentNullException>(() => new ReadOnlyListSegment<int>(null, 0, 0));
        }

        [Fact]
        public void SpreadsheetRangesAndCellIdentifiers()
        {
            Assert.Equal(Tuple.Create("A1", "B2"), Spreadsheet.SplitRange("A1:B2"));
            Assert.Throws<ArgumentException>(() => Spreadsheet.SplitRange("A1:B2:C3"));

            // Indices are zero-based and letters case-insensitive: row 12 gives 11, and AB gives 1
            // × 26 + 1 = 27 with A as 0.
            Spreadsheet.IdentifierToIndices("ab12", out int row, out int column);
            Assert.Equal(11, row);
            Assert.Equal(27, column);
            Assert.Throws<ArgumentException>(() => Spreadsheet.IdentifierToIndices("12A", out row, out column));

            Assert.Equal("AB12", Spreadsheet.IndicesToIdentifier(11, 27));
            Assert.Equal("Z", Spreadsheet.ColumnIndexToIdentifier(25));
            Assert.Equal("AA", Spreadsheet.ColumnIndexToIdentifier(26));
            Assert.Throws<ArgumentException>(() => Spreadsheet.IndicesToIdentifier(-1, 0));
        }

        /// <summary>
        /// Properties with PropertyOrder come first by that number, the rest by name, whatever
        /// their declaration order.
        /// </summary>
        [TypeConverter(typeof(PropertySorter))]
        private class Ordered
        {
            public int Zulu { get; set; }

            [PropertyOrder(2)]
            public int Second { get; set; }

            public int Alpha { get; set; }

            [PropertyOrder(1)]
            public int First { get; set; }
        }

        [Fact]
        public void PropertySorterListsOrderedPropertiesFirstThenTheRestByName()
        {
            var properties = TypeDescriptor.GetConverter(typeof(Ordered)).GetProperties(new Ordered());
            Assert.Equal(new[] { "First", "Second", "Alpha", "Zulu" }, properties.Cast<PropertyDescriptor>().Select(item => item.Name));
        }
    }

    public class TaskAndTimingTests
    {
        [Fact]
        public void StartNewWithContextShowsEachTaskItsOwnContextUntilItEnds()
        {
            TaskContext seen = null;
            Task task = Task.Factory.StartNewWithContext(() => { seen = TaskContext.Current; });
            task.Wait();
            Assert.Same(task, seen.Task);

            TaskContext afterAwait = null;
            // asyncTask.Wait returns only after the await, so the returned task covers the whole
            // async body and the context after the await names it.
            Task asyncTask = Task.Factory.StartNewWithContext(async () => { await Task.Delay(10); afterAwait = TaskContext.Current; });
            asyncTask.Wait();
            Assert.Same(asyncTask, afterAwait.Task);

            Assert.Null(TaskContext.Current);
            Action withoutAction = () => Task.Factory.StartNewWithContext((Action)null);
            Assert.Throws<ArgumentNullException>(withoutAction);
        }

        [Fact]
        public void TimedOperationCountsRunsAndRaisesTheTimeoutOnce()
        {
            using (var operation = new TimedOperation(50))
            {
                int raised = 0;
                operation.OperationTimedOut += (sender, e) => Interlocked.Increment(ref raised);

                operation.Start();
                Thread.Sleep(300);
                operation.Stop();
                Assert.True(operation.TimedOut);
                Assert.Equal(1, raised);
                Assert.Equal(1UL, operation.Count);
                // Checked against 250, 50 ms under the sleep, so slight timer inaccuracy does not
                // fail it.
                Assert.True(operation.ElapsedMilliseconds >= 250);

                // Restart clears the timeout and counts a second run; the later sleep shows a
                // stopped run raises no late event.
                operation.Restart();
                operation.Stop();
                Assert.False(operation.TimedOut);
                Assert.Equal(2UL, operation.Count);
                Thread.Sleep(100);
                Assert.Equal(1, raised);
            }
        }

        [Fact]
        public void SpeakerSpeaksThroughTheSynthesizer()
        {
            // The synthesizer writes what it speaks to Console.Out, so redirecting it captures
            // both phrases; finally restores standard output.
            var output = new StringWriter();
            var standardOutput = Console.Out;
            Console.SetOut(output);
            try
            {
                Speaker.Speak("Module found");
                Assert.NotNull(Speaker.SpeakAsync("GSD file created"));
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            Assert.Equal("Module found" + Environment.NewLine + "GSD file created" + Environment.NewLine, output.ToString());
        }
    }
}
