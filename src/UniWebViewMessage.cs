using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provide a parsed result for webview load event.
/// </summary>
public struct UniWebViewMessage
{

    /// <summary>
    /// The raw string message.
    /// </summary>
    /// <value>The raw message.</value>
    public string rawMessage { get; private set; }

    /// <summary>
    /// The scheme of the message. For example "uniwebview".
    /// </summary>
    /// <value>The scheme.</value>
    public string scheme { get; private set; }

    /// <summary>
    /// The action path. For example "Initialized".
    /// </summary>
    /// <value>The path.</value>
    public string path { get; private set; }

    /// <summary>
    /// The dictionary of the key-value query data.
    /// </summary>
    /// <value>The arguments.</value>
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct.
    /// </summary>
    /// <param name="rawMessage">Raw message string passed by load event.</param>
	public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        // Input with no "://" logs an error and leaves scheme, path and args null.
        string[] urlComponents = rawMessage.Split(new string[] { "://" }, System.StringSplitOptions.None);
        if (urlComponents.Length >= 2)
        {
            scheme = urlComponents[0];
            string remainingString = "";
            for (int i = 1; i < urlComponents.Length; i++)
            {
                remainingString += urlComponents[i];
            }
            // Only the text before the first '?' and between the first and second '?' is used.
            string[] pathAndArgsComponents = remainingString.Split("?"[0]);
            path = pathAndArgsComponents[0].TrimEnd("/"[0]);
            args = new Dictionary<string, string>();
            if (pathAndArgsComponents.Length > 1)
            {
                string argsString = pathAndArgsComponents[1];
                string[] pairs = argsString.Split("&"[0]);
                foreach (string p in pairs)
                {
                    // Pairs without '=' are dropped, and anything after a second '=' is lost. A
                    // repeated key keeps its last value. Only values are unescaped.
                    string[] kv = p.Split("="[0]);
                    if (kv.Length > 1)
                    {
                        args[kv [0]] = WWW.UnEscapeURL(kv [1]);
                    }
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
