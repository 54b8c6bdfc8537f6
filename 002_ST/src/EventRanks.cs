/*
 * Loads the event rank list from an XML asset during singleton initialization and indexes it by
 * ID. Ranks can then be read as the whole array or one at a time by ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ST;

public class EventRanksXML : ScriptableObject {
  public EventRank[] List;
}

public class EventRanks : ST_Singleton<EventRanks> {
  DateTime            mLastBonusDate;

  EventRanksXML       mXML;
  IdentifiableMap<int, EventRank> mEventRankMap;

  public EventRank[] GetEventRanks() { return mXML.List; }

  /// <summary>
  /// An unknown ID gives null instead of throwing.
  /// </summary>
  public EventRank GetEventRank(int iEventRankID) { return mEventRankMap.ContainsKey(iEventRankID) ? mEventRankMap[iEventRankID] : null; }

  protected override void	Initialize()
  {
    mXML=XMLManager.Get<EventRanksXML>("XML/EventRanks.st");
    mEventRankMap=new IdentifiableMap<int,EventRank>(mXML.List);
  }
}
