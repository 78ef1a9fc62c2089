// Stand-in for the Sgame console service, which is not here: SgameStart calls FreePlay, and
// SgamePlay and SgameEnd write a console line with their values and the RecordGameState answer.
using System;
using UnityEngine;

namespace Sgame
{
	public class SgameConsole : MonoBehaviour
	{
		public Action FreePlay, ContinuePlaying, CloseGame, RequireNewSession, ConnectionFailed;
		public Action<string> StartChallenge;
		public Func<long> RecordGameState;

		public void SgameStart() => FreePlay?.Invoke();

		public void SgamePlay(string gameMode, string level) =>
			Debug.Log("Sgame play: " + gameMode + ", " + level + ", state " + RecordGameState?.Invoke());

		public void SgameEnd(long finalScore) =>
			Debug.Log("Sgame end: score " + finalScore + ", state " + RecordGameState?.Invoke());
	}
}
