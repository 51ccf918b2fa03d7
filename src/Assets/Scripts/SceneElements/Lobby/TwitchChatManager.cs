/*
 * Runs chat polls over a raw IRC connection to Twitch chat and applies the winning option to the
 * game. Setup fills a tally of options and starts a one-second countdown coroutine. While a poll
 * is running, Update keeps the socket connected and reads one chat line per frame, which ReadChat
 * either answers (PING) or splits into user and text for UpdateVotes and the event mediator. When
 * the countdown reaches zero, EndPoll has GetPollResults pick a winner and act on it by poll type.
 * DisableText then hides the timer and clears isPollRunning about six seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using wcbm;

public class TwitchChatManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, so other scripts can reach the running manager.
    /// </summary>
    public static TwitchChatManager instance;

    #region Twitch Connection
    private TcpClient twitchClient;
    private StreamReader reader;
    private StreamWriter writer;
    /// <summary>
    /// Users who already voted in the current poll; Setup clears it, and a listed user's further
    /// messages are ignored.
    /// </summary>
    [SerializeField] private List<string> voters = new List<string>();

    // Store twitch connection details
    [System.Serializable]
    private class TwitchIRCConnection
    {
        public string uri;
        public int port;
        public string username;
        public string password;
        public string channelName;
    }
    #endregion


    [SerializeField] private TextMeshProUGUI pollTimer;

    [Header("Twitch IRC Config")]
    [SerializeField] private TwitchIRCConnection ircConn;
    [SerializeField] private TrinketTextSO trinketSO;

    [SerializeField] private OfficeSceneController sceneController;

    /// <summary>
    /// Option text mapped to its vote count, rebuilt by each Setup; chat messages must equal a key
    /// exactly, case included, to count.
    /// </summary>
    private Dictionary<string, int> voteResults;

    /// <summary>
    /// True from Setup until DisableText finishes, so it also covers the roughly six seconds of
    /// result display; it gates chat reading in Update and blocks a second Setup.
    /// </summary>
    private bool isPollRunning = false;

    private const string pollTimerConstantText = "Poll Ends In: ";

    /// <summary>
    /// Seconds left on the countdown; OnTimerExpires lowers it by one per real-time second.
    /// </summary>
    private float pollTime= 0f;

    /// <summary>
    /// Chooses which branch of GetPollResults applies the winning index.
    /// </summary>
    private MuxyGameLinkAuthentication.PollTypes pollType;

    Trinket selectedTrinket;

    /// <summary>
    /// Set when an OpponentTactic poll resolves and cleared only by ResetVoteTactic, so readers
    /// must reset it after consuming the tactic.
    /// </summary>
    private bool isTacticVoted = false;

    private FightTactic votedFightTactic = FightTactic.Neutral;

    public FightTactic VotedFightTactic
    {
        get => votedFightTactic; 
        private set => votedFightTactic = value;
    }

    public bool IsTacticVoted
    {
        get => isTacticVoted; 
        private set => isTacticVoted = value;
    }

    public bool IsPollRuning()
    {
        return isPollRunning;
    }

    public void SetSelectedTrinket(Trinket selTrinket)
    {
        selectedTrinket = selTrinket;
    }

    /// <summary>
    /// The first instance registers itself; a later one is removed with Destroy(this), which
    /// deletes only this component and leaves its GameObject in place.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Connects and joins the channel once at startup, before any poll is set up.
    /// </summary>
    private void Start()
    {
        Connect();
    }

    private void Update()
    {
        // Chat is only read while a poll runs, so messages sent between polls are never passed to
        // UpdateVotes or the event mediator.
        if(!isPollRunning)
        {
            return;
        }

        // Reconnects and rejoins when the socket was never created or has dropped, before reading
        // this frame.
        if (twitchClient == null || !twitchClient.Connected)
        {
            Connect();
        }
        ReadChat();
    }

    /// <summary>
    /// Opens the socket and sends IRC registration in the order PASS, NICK, USER, then JOIN for the
    /// channel.
    /// </summary>
    private void Connect()
    {
        twitchClient = new TcpClient(ircConn.uri,ircConn.port);
        reader = new StreamReader(twitchClient.GetStream());
        writer = new StreamWriter(twitchClient.GetStream());

        // PASS is sent only when a password is configured; otherwise registration starts at NICK.
        if (!string.IsNullOrEmpty(ircConn.password))
        {
            writer.WriteLine("PASS " + ircConn.password);
        }
        writer.WriteLine("NICK " + ircConn.username);
        writer.WriteLine("USER " + ircConn.username + " 8 * :" + ircConn.username);
        // The channel name is lowercased before joining, so a mixed-case setting still names the
        // right channel.
        writer.WriteLine("JOIN #" + ircConn.channelName.ToLower());
        // One flush sends all queued registration lines together, since the writer buffers them
        // until then.
        writer.Flush();
    }

    /// <summary>
    /// Starts a poll unless one is already running. Option strings must be distinct, because
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    public void Setup(List<string> _voteOptions,float duration,MuxyGameLinkAuthentication.PollTypes _pollType)
    {
        if(isPollRunning)
        {
            return;
        }

        this.pollType = _pollType;
        
        // Set before the tally is built, so Update starts reading chat from the next frame.
        isPollRunning = true;

        voters.Clear();

        voteResults = new Dictionary<string, int>();

        foreach(var option in _voteOptions)
        {
            voteResults.Add(option,0);
        }

        pollTimer.gameObject.SetActive(true);


        // The first displayed value is the full duration; OnTimerExpires then updates it each
        // second.
        pollTime = duration;
        pollTimer.text = pollTimerConstantText + duration.ToString();

        StartCoroutine(OnTimerExpires());
    }

    /// <summary>
    /// Cancels the countdown chain, resolves the winner and hides the poll prompt panel.
    /// StopAllCoroutines also stops any pending DisableText from an earlier poll.
    /// </summary>
    public void EndPoll()
    {
        StopAllCoroutines();

        GetPollResults();

        MuxyGameLinkAuthentication.instance.pollPromptPanel.SetActive(false);
    }

    public void ResetVoteTactic()
    {
        IsTacticVoted = false;
        VotedFightTactic = FightTactic.Neutral;
    }

    /// <summary>
    /// Finds the highest count and collects every option that reaches it. With no votes, a random
    /// option wins; with one leader, it wins; with a tie, a random leader wins. For example, A:2,
    /// B:2, C:0 gives leaders [A, B] and picks one. The winner's position among the dictionary keys
    /// becomes winningOptionIndex, which each poll type uses directly as an index into its own
    /// list, so that order must line up with the generated events, trinkets or tactic order.
    /// </summary>
    private void GetPollResults()
    {
        int maxVotes = 0;

        try
        {
            // Max throws on an empty tally; the error is logged and maxVotes stays 0, which falls
            // into the nobody-voted branch.
            maxVotes = voteResults.Values.Max();
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
        }

        List<string> topOptions = new List<string>();

        int winningOptionIndex = 0;

        foreach (KeyValuePair<string,int> keyValuePair in voteResults)
        {
            if(keyValuePair.Value == maxVotes)
            {
                topOptions.Add(keyValuePair.Key);
            }
        }

        if(topOptions.Count == 0 || maxVotes == 0)
        {
            pollTimer.text = "Nobody voted";
            // When no one voted, every option ties at zero, so one is picked uniformly from all
            // options; Random.Range with ints excludes the upper bound.
            winningOptionIndex = UnityEngine.Random.Range(0,voteResults.Count);
        }
        else if(topOptions.Count == 1)
        {
            pollTimer.text = "Poll Winner: " + topOptions[0] + " with " + maxVotes.ToString() + " votes";
            // Converts the winning key back to its position among the keys, e.g. the second key
            // gives index 1.
            winningOptionIndex = voteResults.Keys.ToList().IndexOf(topOptions[0]);
        }
        else if(topOptions.Count >= 2 && maxVotes > 0)
        {
            int winnerIndex = UnityEngine.Random.Range(0,topOptions.Count);

            pollTimer.text = "Poll Winner: Tie Breaker" + topOptions[winnerIndex] + " has been randomly selected as the winner with " + maxVotes.ToString() + " votes";

            winningOptionIndex = voteResults.Keys.ToList().IndexOf(topOptions[winnerIndex]);
        }

        Debug.Log("Trigger Event with ID of " + winningOptionIndex.ToString());

        switch (pollType)
        {
            case MuxyGameLinkAuthentication.PollTypes.RandomEvent:
                {
                    try
                    {
                        // The index selects from the event list MuxyGameLinkAuthentication
                        // generated; any failure, including a bad index, is caught and logged so
                        // the poll still finishes.
                        List<string> executableEvents = MuxyGameLinkAuthentication.instance.GetGeneratedEvents();

                        string eventName = executableEvents[winningOptionIndex];

                        DailyEvent dailyEvent;

                        if (DailyEventManager.ForceDailyEvent(eventName, out dailyEvent))
                        {
                            Debug.Log(eventName + " event has been triggered via Twitch Poll");
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.Log(e.Message);
                    }

                    break;
                }
            case MuxyGameLinkAuthentication.PollTypes.RandomTrinket:
                {
                    selectedTrinket = MuxyGameLinkAuthentication.instance.GetGeneratedTrinkets()[winningOptionIndex];

                    if(selectedTrinket != null)
                    {
                        bool doesntOwn = true;
                        // Ownership is matched by Name, so a trinket is added only if no owned
                        // trinket has the same name.
                        foreach(Trinket owned in GameData.GetOwnedTrinkets())
                        {
                            if(owned.Name == selectedTrinket.Name)
                            {
                                doesntOwn = false;
                            }
                        }

                        if(doesntOwn)
                        {
                            GameData.AddTrinket(selectedTrinket);
                        }

                        try
                        {
                            // Refreshes trinket display through the current scene controller; if
                            // that controller is not an OfficeSceneController, the cast throws and
                            // is only logged.
                            OfficeSceneController officeScene = (OfficeSceneController)App.GameManager.CurrentSceneController;
                            officeScene.CheckTrinkets(false);
                        }
                        catch(Exception e)
                        {
                            Debug.Log(e.Message);
                        }
                    }

                    break;
                }

            case MuxyGameLinkAuthentication.PollTypes.OpponentTactic:
                {
                    try 
                    {
                        // IsTacticVoted is set before the cast below, so it stays true even when
                        // the cast throws and VotedFightTactic keeps its previous value.
                        IsTacticVoted = true;

                        FightSceneController fightSceneController = (FightSceneController)App.GameManager.CurrentSceneController;

                        // Maps the winning index to a tactic: 0 Neutral, 1 StayOnTheOffensive, 2
                        // TakeRisks, 3 BideYourTime; any other index falls back to Neutral.
                        switch (winningOptionIndex + 1)
                        {
                            case 1:
                                VotedFightTactic = FightTactic.Neutral;
                                break;
                            case 2:
                                VotedFightTactic = FightTactic.StayOnTheOffensive;
                                break;
                            case 3:
                                VotedFightTactic = FightTactic.TakeRisks;
                                break;
                            case 4:
                                VotedFightTactic = FightTactic.BideYourTime;
                                break;
                            default:
                                VotedFightTactic = FightTactic.Neutral;
                                break;
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.Log(e.Message);
                    }

                    break;
                }
        }

        // Starts the delayed cleanup that finally clears isPollRunning.
        StartCoroutine(DisableText());
    }

    /// <summary>
    /// Keeps the result text visible for five real-time seconds, hides it, then waits one more
    /// second before allowing a new poll.
    /// </summary>
    private IEnumerator DisableText()
    {
        yield return new WaitForSecondsRealtime(5);

        pollTimer.gameObject.SetActive(false);

        yield return new WaitForSecondsRealtime(1);

        isPollRunning = false;

        Debug.Log("Poll Ended");
    }

    /// <summary>
    /// Each call waits one real-time second, then either ends the poll or shows pollTime, lowers it
    /// and starts itself again. With a duration of 3, it shows 3, 2 and 1 at seconds one to three
    /// and ends at second four, so a poll lasts about duration plus one seconds. Real-time waits
    /// ignore Time.timeScale.
    /// </summary>
    private IEnumerator OnTimerExpires()
    {
        yield return new WaitForSecondsRealtime(1);

        if(pollTime <= 0)
        {
            if(isPollRunning)
            {
                pollTimer.text = "Poll has ended, fetching results";
                EndPoll();
            }
        }
        else
        {
            pollTimer.text = pollTimerConstantText + pollTime.ToString();

            pollTime -= 1;

            StartCoroutine(OnTimerExpires());
        }
    }

    private void ReadChat()
    {
        // Reads at most one line per frame, and only when bytes are already waiting on the socket.
        if(twitchClient.Available > 0)
        {
            var message = reader.ReadLine();
            Debug.Log(message);

            if(message.StartsWith("PING"))
            {
                // Echoes the server's token after PING, e.g. "PING :tmi.twitch.tv" is answered
                // with "PONG :tmi.twitch.tv", to keep the connection alive.
                writer.WriteLine("PONG" + message.Substring(4));
                writer.Flush();
                return;
            }

            if(message.Contains("PRIVMSG"))
            {
                // For a line like ":viewer!viewer@host PRIVMSG #chan :2", the user name is the
                // text between the leading colon and the first "!", here "viewer".
                int splitPoint = message.IndexOf("!",1);
                string chatName = message.Substring(1,splitPoint-1);

                // The next colon after position 0 starts the chat text, so the example above
                // yields "2".
                splitPoint = message.IndexOf(":",1);
                string chatMessage = message.Substring(splitPoint+1);

                UpdateVotes(chatName, chatMessage);
                IntegrationGameplayEventModule.EventMediator.instance.ReceiveChatCommandData(chatMessage, chatName);
            }
        }
    }

    /// <summary>
    /// Counts one vote per user for the option whose text equals the message exactly. The first
    /// vote of a poll skips the duplicate check because the voter list is still empty; later votes
    /// are rejected for users already listed. Messages that match no option are ignored and do not
    /// mark the user as having voted.
    /// </summary>
    private void UpdateVotes(string user, string message)
    {
        Debug.Log(message);
        if(!isPollRunning)
        {
            return;
        }

        if(voters.Count == 0)
        {
            foreach(KeyValuePair<string, int> voteOption in voteResults)
            {
                if(voteOption.Key == message)
                {
                    voters.Add(user);
                    voteResults[voteOption.Key] += 1;
                    Debug.Log("Vote Updated");
                    return;
                }
            }
        }
        else
        {
            if(voters.Contains(user))
            {
                Debug.Log("User has already voted");
                return;
            }

            Debug.Log("User has not yet voted: "+user);
            foreach(KeyValuePair<string, int> voteOption in voteResults)
            {
                Debug.Log(voteOption.Key);
                if(voteOption.Key == message)
                {
                    voters.Add(user);
                    voteResults[voteOption.Key] += 1;
                    Debug.Log("Vote Updated");
                    break;
                }
            }
        }
    }
}
