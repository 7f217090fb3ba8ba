/*
 * Scrolling list type that binds EventCell cells to activity unit data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class EventScrollList : UIList<EventCell, CSGlobalData.ActivityUnit> { }
