/*
 * Callback contract that receives stage ranking data, flagged whether it came from the server.
 */
using UnityEngine;

public interface StageRanking_RequestInterface
{
    void Result(bool bFromServer, StageRankingData stageRankingData);
}
