/*
 * Plain data holder pairing system chat content with its parameter string.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework;

public class SeverMessage
{
    public string systemChatContent;
    public string systemChatPara;
}
