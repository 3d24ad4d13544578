using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class FirstStatics {
	// The player takes the game's statics as a new process has them before any test sets one (the save rules set Globals.saveManager).
	[ModuleInitializer]
	internal static void Take() { RuntimeHelpers.RunClassConstructor(typeof(GamePlayer).TypeHandle); }
}

// The player started as `dotnet run --project player -- --data DIR [options]` would start it, with its output kept.
public sealed class Game : IDisposable {
	public readonly GamePlayer Player = new GamePlayer();
	public readonly string Data;
	readonly string[] options;
	readonly TextWriter console = Console.Out;
	StringWriter output = new StringWriter();

	public Game(params string[] options) : this(null, options) {}

	public Game(string data, params string[] options) {
		// With no folder given, a new temporary one; Dispose deletes it.
		Data = data ?? Directory.CreateTempSubdirectory("solitaire-").FullName;
		this.options = options;
		Start();
	}

	public Board Board { get { return Globals.admin.board; } }
	public string Output { get { return output.ToString(); } }

	// A new start of the player on the same data folder (after `quit`, as a second launch).
	public void Start() {
		// Output is taken before Start so that the start's lines are kept too.
		Console.SetOut(output);
		Player.Start(PlayerOptions.Parse(new[] { "--data", Data }.Concat(options).ToArray()));
	}

	// Runs the commands as typed lines; returns what they printed.
	public string Run(params string[] commands) {
		// Marks the length so that only these commands' output is returned.
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands) Player.Run(c);
		return output.ToString().Substring(from);
	}

	public string Screen() { return Player.Screen(); }

	/// <summary>
	/// Throws when no card has that name.
	/// </summary>
	public Card Card(string name) { return Board.listAllCards.First(c => c.name == name); }

	public void Dispose() {
		// Quits only if the game is not already quitting, so a test that quit itself needs no
		// second quit.
		if (!Player.Quitting) Player.Run("quit");
		Console.SetOut(console);
		// A folder that cannot be deleted is left in place without failing the test.
		try { Directory.Delete(Data, true); } catch (IOException) {}
	}
}
