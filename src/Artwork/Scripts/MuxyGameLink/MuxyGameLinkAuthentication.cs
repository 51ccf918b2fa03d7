/*
 * Connects the game to the Muxy GameLink SDK over a websocket transport, keeps the refresh token
 * in PlayerPrefs, and runs Twitch chat polls whose prompts it builds here. Start builds the SDK
 * and its callbacks, opens the transport and then checks for a saved token, so GameLink and AuthCB
 * exist before any authentication call. Update pumps the transport every frame. SDK callbacks send
 * purchases to EventMediator, datastream vote counts to GetIndexOfMax and profile URLs to
 * matchSponsor. The menu follows muxyIntegrationStatus, which is set both when a token is saved
 * and when a refresh token is captured from debug output. TwitchChatManager times and counts the
 * polls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MuxyGameLink;
using TMPro;

using Newtonsoft.Json;
using UnityEngine.InputSystem;
using IntegrationGameplayEventModule;

public class MuxyGameLinkAuthentication : MonoBehaviour
{

    [SerializeField] private string clientId = "CLIENT-ID";
    [SerializeField] private string extensionURL = "Extension-URL";
    [SerializeField] private string OAuthRedirectURL = "OAuth-URL";

    /// <summary>
    /// Set by the first instance in Awake and used as the shared access point.
    /// </summary>
    public static MuxyGameLinkAuthentication instance;

    /// <summary>
    /// PlayerPrefs key under which the refresh token is stored; an empty string under it means no
    /// token.
    /// </summary>
    private string MUXY_PLAYERPREF_REFRESH_TOKEN = "MuxyGameLinkRefreshToken";

    // UI Elements
    public TMP_InputField codeInput;
    /// <summary>
    /// Holds the browser URL pasted after the OAuth redirect; OnClickEnablePolling reads the access
    /// token out of it.
    /// </summary>
    public TMP_InputField tokenURLInput;
    public TMP_InputField channelInput;

    [SerializeField] private Button connect;
    [SerializeField] private Button installExtension;
    [SerializeField] private Button instructions;
    [SerializeField] private Button settings;
    [SerializeField] private Button disconnect;

    [SerializeField] private GameObject notConnectedStatus;
    [SerializeField] private GameObject connectedStatus;

    [SerializeField] private SponsorMatchTransaction matchSponsor;

    [SerializeField] private TMP_Text pollPromptUI;
    [SerializeField] public GameObject pollPromptPanel;
    [SerializeField] private GameObject pollOptionsObj;

    // Callbacks
    private SDK.AuthenticationCallback AuthCB;
    private SDK.TransactionCallback TransactionCB;
    private SDK.DatastreamCallback DatastreamCB;
    private SDK.PollUpdateResponseCallback PollCB;

    // Game Link Configs
    private Transaction transaction;
    private SDK GameLink;

    private WebsocketTransport Transport;
    public enum MuxyIntegrationStatus
    {
        NotConnected,
        WaitingUserCode,
        Connected,
        InvalidUserCode,
        AuthorizationPending,
    }

    private bool PollIsRunning = false;
    /// <summary>
    /// Read by GetIndexOfMax to decide whether the last vote slot is skipped.
    /// </summary>
    private PollTypes currentPoll = PollTypes.OpponentTactic;
    public enum PollTypes { OpponentTactic, OpponentItem,CombatBuffs, RandomEvent, RandomTrinket }
    /// <summary>
    /// Handed unchanged to TwitchChatManager.Setup as each poll's duration.
    /// </summary>
    private float PollDuration = 10f;

    // Config
    private string muxyAccessToken;
    private string muxyRefreshToken;
    private string TwitchUserAccessToken;
    
    List<string> randomEvents = new List<string>();

    List<wcbm.Trinket> randomTrinkets = new List<wcbm.Trinket>();

    /// <summary>
    /// A single object that every transaction overwrites before it is passed on.
    /// </summary>
    SampleMuxyApiData muxyData = new SampleMuxyApiData();

    MuxyIntegrationStatus muxyIntegrationStatus;


    wcbm.TwitchApiAuth apiAuth;

    /// <summary>
    /// The first instance claims the static slot; a later one removes only this component, leaving
    /// its GameObject in place.
    /// </summary>
    void Awake()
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


    #region Authentication Methods

    /// <summary>
    /// Nothing happens on empty text. The reply goes to AuthCB, and the refresh token is saved by
    /// the OnDebugMessage handler, not here.
    /// </summary>
    public void OnClickAuthWithPIN()
    {
        if (codeInput.text != "")
        {
            GameLink.AuthenticateWithPIN(codeInput.text, AuthCB);

        }
    }

    public void OnClickAuthWithRefreshToken()
    {
        // Uses whatever muxyRefreshToken holds; CheckAuthenticationStatus and CheckRefreshToken
        // load it from PlayerPrefs.
        GameLink.AuthenticateWithRefreshToken(muxyRefreshToken, AuthCB);
    }

    public void CheckAuthenticationStatus()
    {
        Debug.Log("Checking Auth Status");
        muxyRefreshToken = PlayerPrefs.GetString(MUXY_PLAYERPREF_REFRESH_TOKEN, "");
        if (muxyRefreshToken != "")
        {
            // Status becomes Connected before the refresh authentication replies; if AuthCB then
            // sees an error, it only clears the stored token.
            muxyIntegrationStatus = MuxyIntegrationStatus.Connected;
            CheckRefreshToken();
            UpdateMenu(muxyIntegrationStatus);
        }
        else
        {
            muxyIntegrationStatus = MuxyIntegrationStatus.NotConnected;
            UpdateMenu(muxyIntegrationStatus);
            // Runs InitializeMuxyGamelink again, so GameLink, its callbacks and Transport are
            // replaced by new instances.
            InitializeMuxyGamelink();
        }
        
    }


    public void OpenMuxyExtensionInstallationURL()
    {
        Application.OpenURL(extensionURL);
    }

    public void DisconnectMuxyGameLink()
    {
        Debug.Log("Removing Local tokens");
        muxyIntegrationStatus = MuxyIntegrationStatus.NotConnected;
        // Clearing the key sends the following CheckAuthenticationStatus down its not-connected
        // branch, which resets the menu and builds a fresh SDK and transport.
        PlayerPrefs.SetString(MUXY_PLAYERPREF_REFRESH_TOKEN, "");
        CheckAuthenticationStatus();
    }

    public void OpenAccessTokenURL()
    {
        // TextEditor serves only to put TwitchApiAuth's UserCode on the system clipboard before
        // the browser opens.
        TextEditor te = new TextEditor();
        te.text = wcbm.TwitchApiAuth.instance.UserCode;
        te.SelectAll();
        te.Copy();
        // Requests an implicit-grant token with chat read scope; the page the browser lands on
        // carries access_token in its URL, which the user pastes into tokenURLInput.
        Application.OpenURL("https://id.twitch.tv/oauth2/authorize?response_type=token&client_id=" + clientId + "&redirect_uri=" + OAuthRedirectURL + "&scope=chat%3Aread");
    }

    #endregion

    #region Poll Methods
    public void OnClickEnablePolling()
    {
        Debug.Log(channelInput.text);

        // Example: text ending in #access_token=abc123&scope=chat%3Aread splits to
        // abc123&scope=chat%3Aread, and the split on & keeps abc123.
        if(tokenURLInput.text.Contains("access_token="))
        {
            string token = tokenURLInput.text.Split("access_token=")[1];

            TwitchUserAccessToken = token.Split("&")[0];

            if (channelInput.text != "")
            {
                // Nothing is sent unless both a token and a channel are present; the channel is
                // lowercased here, as in every poll broadcast.
                GameLink.SendBroadcast("activate_poll_capabilities", "{\"token\":\"" + TwitchUserAccessToken + "\",\"channel\":\"" + channelInput.text.ToLower() + "\"}");
            }
        }

        
    }

    public void OnClickStartPoll(int pollId)
    {
        // TwitchChatManager decides whether a poll is running, so a second start during a poll is
        // ignored.
        if (TwitchChatManager.instance.IsPollRuning())
            return;

        PollIsRunning = true;

        List<string> choices = new List<string>();
        float duration = PollDuration;


        // pollId follows PollTypes declaration order, from 0 for OpponentTactic to 4 for
        // RandomTrinket. Other values fall to default, which leaves choices empty, while Setup and
        // the panel still run.
        currentPoll = (PollTypes)pollId;

        switch (currentPoll)
        {
            case PollTypes.OpponentTactic:

                GameLink.SendBroadcast("start_twitch_chat_poll", "{\"channel\":\"" + channelInput.text.ToLower() + "\",\"pollId\":\"opponentTactic\"}");

                // The choices are the literal strings chat types, so each numbered option in the
                // prompt must match an entry added to choices.
                pollPromptUI.text = "Type in Chat 1-4 to Vote on Opponent's Tactic!!!\n1.Neutral\n2.Aggressive\n3.Take Risks\n4.Defensive";
                choices.Add("1");
                choices.Add("2");
                choices.Add("3");
                choices.Add("4");
                break;
            case PollTypes.OpponentItem:
                GameLink.SendBroadcast("start_twitch_chat_poll", "{\"channel\":\"" + channelInput.text.ToLower() + "\",\"pollId\":\"opponentItem\"}");

                pollPromptUI.text = "Type in Chat 1-4 to Vote on Opponent's Item!!!\n1.Enswell\n2.Water Bottle\n3.Cotton Swab\n4.Ice Pack";
                choices.Add("1");
                choices.Add("2");
                choices.Add("3");
                choices.Add("4");
                break;
            case PollTypes.CombatBuffs:
                GameLink.SendBroadcast("start_twitch_chat_poll", "{\"channel\":\"" + channelInput.text.ToLower() + "\",\"pollId\":\"combatBuffs\"}");

                pollPromptUI.text = "Type in Chat 1-4 to Vote on Helping the Player/Opponent!!!\n1.Buff Player\n2.Debuff Player\n3.Buff Opponent\n4.Debuff Opponent";
                choices.Add("1");
                choices.Add("2");
                choices.Add("3");
                choices.Add("4");
                break;
            case PollTypes.RandomEvent:
                GameLink.SendBroadcast("start_twitch_chat_poll", "{\"channel\":\"" + channelInput.text.ToLower() + "\",\"pollId\":\"randomEvent\"}");

                // GenerateRandomEvents appends rather than replaces, so clearing first keeps only
                // this poll's picks; the prompt then reads three entries.
                randomEvents.Clear();
                GenerateRandomEvents();

                pollPromptUI.text = "Type in Chat 1-3 to Vote on the Next Event!!!\n1.";
                pollPromptUI.text += randomEvents[0] + "\n2.";
                pollPromptUI.text += randomEvents[1] + "\n3.";
                pollPromptUI.text += randomEvents[2];
                choices.Add("1");
                choices.Add("2");
                choices.Add("3");
                break;
            case PollTypes.RandomTrinket:
                // This case builds the poll locally with no broadcast. GenerateRandomTrinkets
                // returns at once when four entries are held, so the old set is cleared first.
                randomTrinkets.Clear();
                GenerateRandomTrinkets();

                pollPromptUI.text = "Type in Chat 1-4 to Vote on a Trinket!!!\n1.";
                pollPromptUI.text += randomTrinkets[0].Name + "\n2.";
                pollPromptUI.text += randomTrinkets[1].Name + "\n3.";
                pollPromptUI.text += randomTrinkets[2].Name + "\n4.";
                pollPromptUI.text += randomTrinkets[3].Name;
                choices.Add("1");
                choices.Add("2");
                choices.Add("3");
                choices.Add("4");
                break;
            default:
                break;
        }
        // TwitchChatManager does the counting and timing; choices, PollDuration and the poll type
        // are handed over as they stand.
        TwitchChatManager.instance.Setup(choices, duration, currentPoll);
        pollPromptPanel.SetActive(true);
    }

    public void OnClickStopPoll()
    {
        // Ending is left to TwitchChatManager, and the call is skipped when no poll is running.
        if (!TwitchChatManager.instance.IsPollRuning())
            return;

        TwitchChatManager.instance.EndPoll();
    }

    #endregion
    private void Start()
    {
        // Order matters: InitializeMuxyGamelink creates GameLink and AuthCB, and
        // CheckAuthenticationStatus uses them when a token is saved.
        InitializeMuxyGamelink();
        CheckAuthenticationStatus();

        DontDestroyOnLoad(gameObject);

        apiAuth = FindObjectOfType<wcbm.TwitchApiAuth>();
    }

    void Update()
    {

        if (Keyboard.current != null && Keyboard.current.backquoteKey.wasPressedThisFrame)
        {

            // The backquote key toggles the poll options only when Muxy is connected or
            // TwitchApiAuth reports authentication.
            if(muxyIntegrationStatus == MuxyIntegrationStatus.Connected || apiAuth.IsAuthenticated)
                pollOptionsObj.SetActive(!pollOptionsObj.activeSelf);

        }

        try
        {
            // The transport is pumped each frame with the SDK; any exception it throws is caught
            // and dropped so the frame loop continues.
            if (Transport != null)
                Transport.Update(GameLink);
        }
        catch (Exception e)
        {

        }

    }

    private void OnApplicationQuit()
    {
        try
        {
            // Stops the websocket transport on quit and discards any exception.
            if (Transport != null)
                Transport.Stop();
        }
        catch (Exception e)
        {

        }
    }

    void InitializeMuxyGamelink()
    {
        GameLinkSetup();

        // Setup and connect transport
        Transport = new WebsocketTransport( /*debug:*/ true);

        // GameLinkSetup must run first, because the transport opens against the GameLink it
        // creates.
        Transport.OpenAndRunInStage(GameLink, Stage.Production);
    }


    void CheckRefreshToken()
    {
        // Reads the token again from PlayerPrefs rather than using the field, and skips
        // authentication when none is saved.
        muxyRefreshToken = PlayerPrefs.GetString(MUXY_PLAYERPREF_REFRESH_TOKEN, "");
        if (muxyRefreshToken != "")
        {
            GameLink.AuthenticateWithRefreshToken(muxyRefreshToken, AuthCB); 
        }
    }

    void GameLinkSetup()
    {
        // Each call makes a new SDK, so every callback below is registered again on it.
        GameLink = new SDK(clientId);

        AuthCB = new SDK.AuthenticationCallback((response) =>
        {
            // Any authentication error clears the saved refresh token, so the next
            // CheckAuthenticationStatus starts unconnected.
            if (response.GetFirstError() != null)
            {
                PlayerPrefs.SetString(MUXY_PLAYERPREF_REFRESH_TOKEN, "");
                return;
            }

            // Subscriptions to purchases and to the datastream are made only after a successful
            // authentication.
            if (GameLink.IsAuthenticated())
            {
                GameLink.SubscribeToAllPurchases();
                GameLink.SubscribeToDatastream();
            }
        });

        TransactionCB = new SDK.TransactionCallback((transaction) =>
        {
            Debug.Log("Test");
            // The shared muxyData is overwritten with this transaction's SKU, user name and user
            // id, then handed to EventMediator.
            muxyData.sku = transaction.SKU;
            muxyData.redeemerUsername = transaction.UserName;
            muxyData.redeemerID = transaction.UserId;

            EventMediator.instance.ReceiveMuxyEventData(muxyData);
            Debug.Log("Muxy Purchased:" + transaction.SKU);
        }); 

        DatastreamCB = new SDK.DatastreamCallback((data) =>
        {
            foreach (DatastreamUpdate.Event item in data.Events)
            {
                // Each event's JSON is parsed into DatastreamEvent. A non-empty pollData is
                // treated as vote counts; otherwise a non-empty profileURL goes to the sponsor
                // transaction.
                DatastreamEvent res = JsonUtility.FromJson<DatastreamEvent>(item.Json);

                if (res.pollData.Length != 0)
                {
                    GetIndexOfMax(res.pollData);
                }
                else if (res.profileURL.Length > 0)
                {
                    matchSponsor.receiveImageURL(res.profileURL);
                }
            }
        }); 
        PollCB = new SDK.PollUpdateResponseCallback((response) => 
        {
            Debug.Log("Total Votes: " + response.Count.ToString());
        });

        GameLink.OnTransaction((txn) => 
        {
            Debug.Log(txn.SKU);   
            // Only SKUs that begin with godmode get the detailed log line.
            if(txn.SKU.StartsWith("godmode"))
                Debug.Log(txn.Id + ": " + txn.UserName + " bought " + txn.DisplayName + " (" + txn.Cost + ")");
        });

        GameLink.OnDebugMessage((message) =>
        {
            // Captures the refresh token from the SDK's debug log of a received authenticate
            // message; this is how a PIN login gets saved.
            if(message.Contains("recv len=") && message.Contains("\"action\":\"authenticate\"") && message.Contains("\"refresh\":\""))
            {
                // Example: a message holding "refresh":"r-123", splits after the refresh key to
                // r-123", and the split on the quote keeps r-123.
                string res = message.Split("\"refresh\":\"")[1].Split("\"")[0];
                SaveTokens(res);
                muxyIntegrationStatus = MuxyIntegrationStatus.Connected;
                UpdateMenu(muxyIntegrationStatus);
            }

        });

        // TransactionCB is registered alongside the logging OnTransaction handler above;
        // datastream and poll updates get their callbacks here.
        GameLink.OnTransaction(TransactionCB);

        GameLink.OnDatastream(DatastreamCB);

        GameLink.OnPollUpdate(PollCB); 
       


    }

    void UpdateMenu(MuxyIntegrationStatus status)
    {
        // Only Connected shows the connected layout; every other status, including WaitingUserCode
        // and InvalidUserCode, gets the not-connected one.
        if (status == MuxyIntegrationStatus.Connected)
        {
            disconnect.gameObject.SetActive(true);
            settings.gameObject.SetActive(true);
            connect.gameObject.SetActive(false);
            installExtension.gameObject.SetActive(false);
            instructions.gameObject.SetActive(false);
            codeInput.gameObject.SetActive(false);
            connectedStatus.SetActive(true);
            notConnectedStatus.SetActive(false);
            
        }
        else
        {
            disconnect.gameObject.SetActive(false);
            settings.gameObject.SetActive(false);
            connect.gameObject.SetActive(true);
            installExtension.gameObject.SetActive(true);
            instructions.gameObject.SetActive(true);
            codeInput.gameObject.SetActive(true);
            connectedStatus.SetActive(false);
            notConnectedStatus.SetActive(true);
            
        }

    }

    public void GetUserProfileImageURL(string id)
    {
        GameLink.SendBroadcast("get_user_by_id", "{\"userId\":\"" + id + "\"}");
    }

    void GenerateRandomEvents()
    {
        wcbm.DailyEvent[] result;
        wcbm.DailyEventManager.GetDailyEvents(out result);
        List<int> list = new List<int>();

        // With more than three events, three distinct indices are drawn and duplicates are
        // redrawn. For example, five events with draws 2, 2, 4, 0 give [2, 4, 0]. With three or
        // fewer, all are taken in order.
        if (result.Length > 3)
        {
            do
            {
                int number = UnityEngine.Random.Range(0, result.Length);
                if (!list.Contains(number))
                {
                    list.Add(number);
                }
            } while (list.Count < 3);
        }
        else
        {
            for (int index = 0; index < result.Length; index++)
            {
                list.Add(index);
            }
        }

        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Names are appended, so callers clear randomEvents first.
                randomEvents.Add(result[list[i]].Name);
            }
        }
    }

    void GenerateRandomTrinkets()
    {

        // Max Number of Trinkets
        if (randomTrinkets.Count == 4)
            return;

        // Random Trinkets
        wcbm.Trinket trinket = wcbm.Trinket.Generate(wcbm.TrinketRarity.Masterwork);

        // If random Trinket is valid
        if (!randomTrinkets.Contains(trinket))
        {
            randomTrinkets.Add(trinket);
            GenerateRandomTrinkets();
        }
            
    }

    public List<string> GetGeneratedEvents()
    {
        // Returns the live list, so later clears or regeneration show through to the caller.
        return randomEvents;
    }

    public List<wcbm.Trinket> GetGeneratedTrinkets()
    {
        return randomTrinkets;
    }

    public void ResetEvents()
    {
        randomEvents.Clear();
    }

    #region Saving and Loading Functions
    private bool SaveTokens(string refreshToken = "", string username = "")
    {
        // An empty token is refused, so it never overwrites a saved one; a failure while writing
        // is logged and returns false.
        if (refreshToken == "")
            return false;
        

        try
        {
            PlayerPrefs.SetString(MUXY_PLAYERPREF_REFRESH_TOKEN, refreshToken);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the index of the single largest vote count, or -1 when the top count is shared; for
    /// RandomEvent the last slot is left out of the scan.
    /// </summary>
    int GetIndexOfMax(int[] array)
    {
        int ignoreLast = 0;

        // Ignore last element  for Random Event
        if (currentPoll == PollTypes.RandomEvent)
        {
            ignoreLast = 1;
        }

        bool itemsTied = false;
        int largestIndex = 0;
        int largestValue = -1;

        // Example: [3, 5, 5] takes index 1, then marks a tie at index 2, giving -1. [5, 5, 7]
        // marks a tie at 1, but 7 clears it, giving 2. An empty array returns 0.
        for (int i = 0; i < array.Length - ignoreLast; i++)
        {

            if (array[i] > largestValue)
            {
                largestIndex = i;
                largestValue = array[i];
                itemsTied = false;

            }
            else if (array[i] == largestValue)
            {
                // The tie flag is cleared only by a strictly larger count, so a tie below the
                // final maximum does not matter.
                itemsTied = true;
            }

        }


        if (itemsTied)
        {
            return -1;
        }
        else
        {
            return largestIndex;
        }


    }
    #endregion



}
