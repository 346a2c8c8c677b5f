/*
 * Runs the 010_TestData01 program's entry point on its own thread with console output captured,
 * console input held back, and a TraceListener collecting trace lines. First it writes a LuaFix
 * config with the terminal's port into a temporary folder named by QuikTerminal.PathVariable. Once
 * the first trace line appears, the gate opens, the program reads its input and exits, and the
 * finally block restores the console, the listeners and the variable even if an assert fails. The
 * captured text must hold the connection, portfolio, registration, start and disconnect lines.
 */
namespace Tests.TestData01
{
	using System;
	using System.Collections.Concurrent;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Threading;

	using StockSharp.Quik;

	using Xunit;

	public class TestData01Tests
	{
		private sealed class Collector : TraceListener
		{
			public readonly ConcurrentQueue<string> Lines = new();
			/// <summary>
			/// Write and WriteLine both enqueue whole messages, so one item may be only part of a
			/// line.
			/// </summary>
			public override void Write(string message) => Lines.Enqueue(message);
			public override void WriteLine(string message) => Lines.Enqueue(message);
		}

		/// <summary>Gives the program's input only when the test says so.</summary>
		private sealed class GatedReader : TextReader
		{
			public readonly ManualResetEventSlim Gate = new();
			/// <summary>
			/// The input is an empty line followed by a line with Q.
			/// </summary>
			private readonly StringReader _inner = new("\nQ\n");
			/// <summary>
			/// Every read blocks until Gate is set; the event stays set, so later reads pass
			/// straight through.
			/// </summary>
			public override int Read() { Gate.Wait(); return _inner.Read(); }
			public override string ReadLine() { Gate.Wait(); return _inner.ReadLine(); }
		}

		[Fact]
		public void ProgramPrintsRegistrationsAndTradesOutsideTheBook()
		{
			using var terminal = new QuikStandIn();
			var folder = Directory.CreateTempSubdirectory("quik").FullName;
			File.WriteAllText(Path.Combine(folder, QuikTrader.LuaFixConfigFile), $"Address=127.0.0.1:{terminal.Port}\n");
			Environment.SetEnvironmentVariable(QuikTerminal.PathVariable, folder);

			var output = new StringWriter();
			var input = new GatedReader();
			var collector = new Collector();
			var oldOut = Console.Out;
			var oldIn = Console.In;
			// The synchronized wrapper serialises writes from the program's threads while the test
			// reads the text.
			Console.SetOut(TextWriter.Synchronized(output));
			Console.SetIn(input);
			Trace.Listeners.Add(collector);

			try
			{
				var main = Assembly.Load("010_TestData01").EntryPoint;
				var run = new Thread(() => main.Invoke(null, new object[] { Array.Empty<string>() }));
				run.Start();

				// Up to 90 seconds are allowed for the first trace line, and the output so far is
				// shown on failure.
				Assert.True(SpinWait.SpinUntil(() => collector.Lines.Count > 0, TimeSpan.FromSeconds(90)), output.ToString());

				input.Gate.Set();
				// The program must end within 20 seconds after its input is released.
				Assert.True(run.Join(TimeSpan.FromSeconds(20)));
				// The result is not asserted here; the wait only gives the disconnect message time
				// to reach the output before it is read.
				SpinWait.SpinUntil(() => output.ToString().Contains("разорвано"), TimeSpan.FromSeconds(10));
			}
			finally
			{
				Trace.Listeners.Remove(collector);
				Console.SetOut(oldOut);
				Console.SetIn(oldIn);
				Environment.SetEnvironmentVariable(QuikTerminal.PathVariable, null);
			}

			var text = output.ToString();
			Assert.Contains("Соединение установлено!", text);
			Assert.Contains("Получен портфель: 7600v7m", text);
			Assert.Contains("RIH7@FORTS - зарегестрирован, все ок", text);
			Assert.Contains("SIH7@FORTS - зарегестрирован, все ок", text);
			Assert.Contains("SBER@TQBR - зарегестрирован, все ок", text);
			Assert.Contains("Время старта", text);
			Assert.Contains("Соединение разорвано!", text);
			// TryPeek gives the first trace line, and an empty string when there is none, so
			// StartsWith fails in that case.
			Assert.StartsWith("Сбой ", collector.Lines.TryPeek(out var line) ? line : "");
		}
	}
}
