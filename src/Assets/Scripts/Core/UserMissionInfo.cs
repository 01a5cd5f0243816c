/*
 * Holds one mission's code with its received and achieved timestamps, writing and reading only the
 * two timestamps, in that fixed order.
 */
using System;
using System.IO;


using ElmeMex.Game.BigFish2;

public class BFUserMission
{
	public UInt32 missionCode;
	public Int64 receivedDate;
	public Int64 achievedDate;

	public BFUserMission(UInt32 missionCode_)
	{
		missionCode=missionCode_;
	}
	public void Save( BinaryWriter bw )
	{
		bw.Write(receivedDate);
		bw.Write(achievedDate);
	}
	public void Load( SEBinaryReader br )
	{
		receivedDate=br.ReadInt64();
		achievedDate=br.ReadInt64();
	}
}
