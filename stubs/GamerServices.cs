// Stand-in for XNA 3.1's GamerServices: the console's sign-in, Live and marketplace service,
// which is not rebuilt. Each pad that connects gets one local profile, not on Live, that stays
// signed in until SignedInGamer.SignOut, the Guide's sign out, signs it out; the pad then signs in
// again when it presses Start or A. The game is always in trial mode: the marketplace buys
// nothing, and only a test's own call of Guide.SimulateTrialMode can turn trial off. No message is
// ever sent.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game) { }

		public override void Update(GameTime gameTime)
		{
			for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
			{
				GamePadState state = GamePad.GetState(pad);
				if (Gamer.SignedInGamers[pad] == null && state.IsConnected && (!SignedInGamer.signedOut[(int)pad]
					|| state.Buttons.Start == ButtonState.Pressed || state.Buttons.A == ButtonState.Pressed))
				{
					SignedInGamer.signedOut[(int)pad] = false;
					Gamer.SignedInGamers.gamers.Add(new SignedInGamer(pad));
				}
			}
			base.Update(gameTime);
		}
	}

	public abstract class Gamer
	{
		public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
	}

	public class SignedInGamer : Gamer
	{
		internal SignedInGamer(PlayerIndex playerIndex) { PlayerIndex = playerIndex; }

		public PlayerIndex PlayerIndex { get; }

		public bool IsSignedInToLive { get { return false; } }

		public static event EventHandler<SignedOutEventArgs> SignedOut;

		internal static bool[] signedOut = new bool[4];

		/// <summary>
		/// The Guide's sign out: the pad's profile leaves SignedInGamers and SignedOut is raised.
		/// </summary>
		public static void SignOut(PlayerIndex playerIndex)
		{
			SignedInGamer gamer = SignedInGamers[playerIndex];
			if (gamer == null)
			{
				return;
			}
			SignedInGamers.gamers.Remove(gamer);
			signedOut[(int)playerIndex] = true;
			if (SignedOut != null)
			{
				SignedOut(null, new SignedOutEventArgs { Gamer = gamer });
			}
		}
	}

	public class SignedOutEventArgs : EventArgs
	{
		public SignedInGamer Gamer { get; internal set; }
	}

	public class SignedInGamerCollection : IEnumerable<SignedInGamer>
	{
		internal List<SignedInGamer> gamers = new List<SignedInGamer>();

		public int Count { get { return gamers.Count; } }

		public SignedInGamer this[PlayerIndex index] { get { return gamers.Find(g => g.PlayerIndex == index); } }

		public IEnumerator<SignedInGamer> GetEnumerator() { return gamers.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public static class Guide
	{
		public static bool IsVisible { get { return false; } }

		public static bool SimulateTrialMode { get; set; } = true;

		public static bool IsTrialMode { get { return SimulateTrialMode; } }

		public static void ShowMarketplace(PlayerIndex player) { }

		public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients) { }

		/// <summary>
		/// There is no selector to show: it completes at once with the save folder's device.
		/// </summary>
		public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
		{
			SelectorResult result = new SelectorResult { AsyncState = state };
			if (callback != null)
			{
				callback(result);
			}
			return result;
		}

		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
		{
			return new StorageDevice();
		}

		private class SelectorResult : IAsyncResult
		{
			public object AsyncState { get; set; }
			public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}
}
