/*
 * Integration tests for the streaming link: Muxy sign-in by PIN, chat polls and their results,
 * chat commands, Muxy purchases and datastream messages. Viewer input is injected through the
 * game's command interface (Chat, Purchase, Datastream). Effects are read from UI objects found by
 * hierarchy path, from PlayerPrefs and from Unity log messages captured into a list. The argument
 * to OnClickStartPoll picks the poll kind: 3 offers generated events, 0 during a fight is a vote
 * on the opponent's tactic, and 4 offers trinkets. Results are read after twelve seconds, once a
 * poll has run out.
 */
using System.Collections.Generic;
using System.Linq;
using IntegrationGameplayEventModule;
using TMPro;
using UnityEngine;
using wcbm;
using Xunit;

namespace WCBM.Tests
{
    public class StreamingTests
    {
        /// <summary>
        /// Searches every transform, inactive ones included, and returns the first whose full path
        /// matches; throws if none does.
        /// </summary>
        private static GameObject Find(string path) => Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject)
            .First(go => Path(go.transform) == path);

        private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        /// <summary>
        /// From the moment of the call, each logged message's text is appended to the returned
        /// list, so assertions read what was logged later.
        /// </summary>
        private static List<string> Logs()
        {
            var logs = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
            return logs;
        }

        /// <summary>
        /// Opens the Twitch options and the Muxy panel, writes the PIN straight into the input
        /// field's text, then runs PIN authentication and waits briefly for the status to update.
        /// </summary>
        private static void SignIn(Game game, string pin)
        {
            game.Commands.Call("OptionsController.OnSelectTwitch", new string[0]);
            game.Commands.Call("TwitchIntegrationPrompt.OnSelectMuxyApi", new string[0]);
            Find("StreamingUI/MuxyApiPanel/PinInput").GetComponent<TMP_InputField>().text = pin;
            game.Commands.Call("MuxyGameLinkAuthentication.OnClickAuthWithPIN", new string[0]);
            game.Wait(0.2f);
        }

        [Fact]
        public void MuxySignInWithPinShowsConnectedAndDisconnectSignsOut()
        {
            using var game = new Game();
            game.Wait(7);

            SignIn(game, "");
            Assert.True(Find("StreamingUI/MuxyApiPanel/NotConnectedStatus").activeInHierarchy);
            // A failed sign-in with an empty PIN stores no refresh token.
            Assert.Equal("", PlayerPrefs.GetString("MuxyGameLinkRefreshToken", ""));

            SignIn(game, "482913");
            Assert.True(Find("StreamingUI/MuxyApiPanel/ConnectedStatus").activeInHierarchy);
            Assert.True(Find("StreamingUI/MuxyApiPanel/Disconnect").activeInHierarchy);
            // A successful sign-in stores a non-empty refresh token.
            Assert.NotEqual("", PlayerPrefs.GetString("MuxyGameLinkRefreshToken", ""));

            // Disconnecting clears the token and swaps the status display back to not connected.
            game.Commands.Call("MuxyGameLinkAuthentication.DisconnectMuxyGameLink", new string[0]);
            game.Wait(0.2f);
            Assert.True(Find("StreamingUI/MuxyApiPanel/NotConnectedStatus").activeInHierarchy);
            Assert.False(Find("StreamingUI/MuxyApiPanel/ConnectedStatus").activeInHierarchy);
            Assert.Equal("", PlayerPrefs.GetString("MuxyGameLinkRefreshToken", ""));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void EventPollCountsOneChatVotePerViewerAndTriggersTheWinningEvent()
        {
            using var game = new Game();
            var logs = Logs();
            game.Wait(7);

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "3" });
            Assert.True(Find("StreamingUI/PollPrompt").activeSelf);
            // One viewer votes 3 and later 1; only the first vote counts, so 3 wins with two
            // votes. The non-numeric message is ignored.
            game.Commands.Chat("alice", "3");
            game.Commands.Chat("bob", "3");
            game.Commands.Chat("alice", "1");
            game.Commands.Chat("carol", "1");
            game.Commands.Chat("dave", "hello");
            game.Wait(12);

            // Option 3 is index 2 of the generated events, and that event's name appears in the
            // trigger log.
            string winner = MuxyGameLinkAuthentication.instance.GetGeneratedEvents()[2];
            Assert.Equal("Poll Winner: 3 with 2 votes", Find("StreamingUI/PollTimer").GetComponent<TMP_Text>().text);
            Assert.Contains(winner + " event has been triggered via Twitch Poll", logs);
            Assert.False(Find("StreamingUI/PollPrompt").activeSelf);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void PollWithoutVotesFallsBackToARandomChoice()
        {
            using var game = new Game();
            var logs = Logs();
            game.Wait(7);

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "3" });
            // With no votes, twelve seconds lets the poll time out and pick at random.
            game.Wait(12);

            Assert.Equal("Nobody voted", Find("StreamingUI/PollTimer").GetComponent<TMP_Text>().text);
            Assert.Contains(logs, l => l.EndsWith(" event has been triggered via Twitch Poll"));
            // Six seconds more and the chat manager no longer reports a running poll.
            game.Wait(6);
            Assert.False(TwitchChatManager.instance.IsPollRuning());
        }

        // Muxy purchases and datastream events reach the game only once it is signed in.
        [Fact]
        public void ChatCommandMuxyPurchaseAndDatastreamReachTheGame()
        {
            using var game = new Game();
            var logs = Logs();
            game.Wait(7);

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "0" });
            game.Commands.Chat("dave", "!sponsor");
            // The chat command is handled at once, with no sign-in needed.
            Assert.Contains("Inside triggered event of SKU sponsor-match with bool True", logs);

            game.Commands.Purchase("erin", "hype-cheer");
            game.Commands.Datastream("{\"profileURL\":\"https://example.com/erin.png\"}");
            // Before sign-in, the purchase and the datastream message change nothing.
            Assert.DoesNotContain("Inside triggered event of SKU hype-cheer with bool False", logs);
            Assert.False(Find("StreamingUI/MatchSponsor").activeSelf);

            SignIn(game, "482913");
            game.Commands.Purchase("erin", "hype-cheer");
            Assert.Contains("Inside triggered event of SKU hype-cheer with bool False", logs);
            // After sign-in the purchase reaches the events log marked as coming through Muxy.
            Assert.StartsWith("HypeCheer | MUXY", Find("IntegrationEvents/EventsLog").GetComponent<TMP_Text>().text);
            game.Commands.Datastream("{\"profileURL\":\"https://example.com/erin.png\"}");
            // The datastream message now shows the match sponsor panel.
            Assert.True(Find("StreamingUI/MatchSponsor").activeSelf);
            Assert.Empty(game.Errors);
        }
        // A career with a boxer booked for a fight today; the Fight scene opens and the pre-match is left.
        private static FightSceneController FightToday(Game game)
        {
            // Books a local match today through FightTests, waits for the Fight scene, and Submit
            // leaves the pre-match.
            FightTests.BookFightToday(game, FightType.LocalMatch);
            game.Wait(3);
            game.Commands.Press("Submit");
            game.Wait(1);
            return Object.FindObjectsOfType<FightSceneController>(true).First();
        }

        // Plays on (end-of-round screens closed with Submit) until the second round is under way.
        private static void PlayToSecondRound(Game game, FightSceneController fight)
        {
            // CurrentRound 1 is the second round; the loop gives up after 60 seconds.
            for (float t = 0; t < 60 && !(fight.CurrentRound >= 1 && fight.IsFightOngoing); t += 0.5f)
            {
                game.Wait(0.5f);
                // A stopped fight is an end-of-round screen, which Submit closes.
                if (!fight.IsFightOngoing) game.Commands.Press("Submit");
            }
        }

        [Fact]
        public void TacticVoteDuringAFightSetsTheOpponentsTacticFromTheNextRound()
        {
            using var game = new Game();
            var logs = Logs();
            FightSceneController fight = FightToday(game);

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "0" });
            // Poll kind 0 during a fight asks chat to choose the opponent's tactic from 1 to 4.
            Assert.StartsWith("Type in Chat 1-4 to Vote on Opponent's Tactic", Find("StreamingUI/PollPrompt/Text").GetComponent<TMP_Text>().text);
            // Option 4 wins two votes to one.
            game.Commands.Chat("alice", "4");
            game.Commands.Chat("bob", "4");
            game.Commands.Chat("carol", "2");
            game.Wait(12);
            Assert.Equal("Poll Winner: 4 with 2 votes", Find("StreamingUI/PollTimer").GetComponent<TMP_Text>().text);

            PlayToSecondRound(game, fight);
            Assert.Equal(1, fight.CurrentRound);
            // Option 4 maps to BideYourTime and takes effect from the next round, not the round in
            // which it was voted.
            Assert.Equal(FightTactic.BideYourTime, fight.OpponentController.CurrentTactic);
            Assert.Contains("Current Tactic was set from Twitch Poll: BideYourTime", logs);
            Assert.Empty(game.Errors);
        }

        // The winning trinket is given unless a trinket of that name is already owned; the Office presents it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TrinketPollGivesTheWinningTrinketOnce(bool alreadyOwned)
        {
            // CareerInOffice returns a game already in the Office with a career running.
            using var game = OfficeTests.CareerInOffice();

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "4" });
            List<Trinket> offered = MuxyGameLinkAuthentication.instance.GetGeneratedTrinkets();
            Assert.Equal(4, offered.Count);
            // The prompt lists each option as number, dot, trinket name, so option 4 is
            // offered[3].
            Assert.EndsWith("4." + offered[3].Name, Find("StreamingUI/PollPrompt/Text").GetComponent<TMP_Text>().text);
            // When the second option's trinket is already owned, winning must not add a duplicate.
            if (alreadyOwned) GameData.AddTrinket(offered[1]);
            game.Commands.Chat("alice", "2");
            game.Commands.Chat("bob", "2");
            game.Commands.Chat("carol", "1");
            game.Wait(12);

            Assert.Equal("Poll Winner: 2 with 2 votes", Find("StreamingUI/PollTimer").GetComponent<TMP_Text>().text);
            // Either way exactly one trinket is owned, the same instance that was offered, and the
            // Office's new-trinket prompt shows it.
            Assert.Same(offered[1], Assert.Single(GameData.GetOwnedTrinkets()));
            Assert.Equal(offered[1].Name, Find("NewTrinketPrompt/TrinketName").GetComponent<TMP_Text>().text);
            Assert.Empty(game.Errors);
        }

        // A poll stopped early is settled once: the timer does not settle it again.
        [Fact]
        public void StoppedTrinketPollGivesOneTrinket()
        {
            using var game = OfficeTests.CareerInOffice();
            var logs = Logs();

            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStartPoll", new[] { "4" });
            // Stopping straight after starting settles the poll with no votes.
            game.Commands.Call("MuxyGameLinkAuthentication.OnClickStopPoll", new string[0]);
            game.Wait(3);

            // A single trigger log shows the timer did not settle the poll a second time.
            Assert.Single(logs, l => l.StartsWith("Trigger Event with ID of "));
            // The no-vote fallback gives one of the offered trinkets.
            Assert.Contains(Assert.Single(GameData.GetOwnedTrinkets()), MuxyGameLinkAuthentication.instance.GetGeneratedTrinkets());
            Assert.Equal("Nobody voted", Find("StreamingUI/PollTimer").GetComponent<TMP_Text>().text);
            Assert.Empty(game.Errors);
        }
    }
}
