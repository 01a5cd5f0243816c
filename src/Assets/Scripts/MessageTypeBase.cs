/*
 * Holds the parts shared by every messenger row body and builds the matching subclass from a
 * UserMessengerData record. Subclass constructors create the name, three text variants (title,
 * one-line, full content), four balloon sprites via InitMessageImageOnly and an optional item
 * icon. They then size the balloon with AdjustMessageBalloon. CreateMessageType copies
 * presentGoods, sn and local_sn only after the constructor returns, so constructors cannot use
 * them. GUIMessengerMainFrameScrollContainer reads these public fields directly to build its
 * overlay and calls SetReadMessageContent when that overlay closes.
 */
#define DEBUG

using UnityEngine;

using ElmeMex.Game.BigFish2;

public class MessageTypeBase
{
	public	uint							presentGoods;

	public	MESSENGER_MESSAGETYPE			messageType;
	
	/// <summary>
	/// A SpritePlay for system messages and an SETextMesh_Play for the other types shown;
	/// GetUserName and SetZTest depend on that split.
	/// </summary>
	public	PlayObjectBase					messageUserName;
	public	SETextMesh_Play					txtMessageFullContent;
	public	SETextMesh_Play					txtMessage;
	public	SETextMesh_Play					txtMessageOneLine;

	/// <summary>
	/// Date value in DateTime.ToBinary form, decoded by the container for its date line.
	/// </summary>
	public	long							messageTimeTick;
	
	/// <summary>
	/// Indices: 0 corner, 1 upper cap, 2 stretched middle, 3 lower cap (the cap sprite flipped
	/// vertically).
	/// </summary>
	public	SpritePlay[]					sprMessageBalloon	= new SpritePlay[4];

	public	AnimationPlay					aniMessageItemIcon;
	
	protected	int							messageContentTableID;
	public		ulong						sn;
	public		ulong						local_sn;
	
	public	MessageTypeBase()	{	}

	public string GetUserName() // 합성되어질 테이블이 아니며 오직 파라메터 출력용도이다
	{
		// System rows return a fixed name before the cast below, because their name object is a
		// sprite, not text.
		if(MESSENGER_MESSAGETYPE.SYSTEM == messageType)
			return "ElmeMex";
		
		return (messageUserName as SETextMesh_Play).textMesh.GetText();
	}
	
	public void GetBoundaryRectActiveOnly(out SERect rt)
	{
		// Begins from an inverted rect (left > right, top > bottom) that MergeRect widens with
		// each visible part.
		rt.left			= 100000f;
		rt.right		= -100000f;
		rt.top			= 100000f;
		rt.bottom		= -100000f;
		
		SERect		tempRt;
		if(null != messageUserName && messageUserName.IsActive() == true)
		{
			messageUserName.GetBoundaryRect(out tempRt);
			rt.MergeRect(tempRt);
		}
		
		if(null != txtMessageFullContent		&&		txtMessageFullContent.IsActive() == true)
		{
			txtMessageFullContent.GetBoundaryRect(out tempRt);
			rt.MergeRect(tempRt);
		}
		if(null != txtMessage					&&		txtMessage.IsActive() == true)
		{
			txtMessage.GetBoundaryRect(out tempRt);
			rt.MergeRect(tempRt);
		}
		if(null != txtMessageOneLine			&&		txtMessageOneLine.IsActive() == true)
		{
			txtMessageOneLine.GetBoundaryRect(out tempRt);
			rt.MergeRect(tempRt);
		}
		
		// The item icon is merged whether or not it is active, unlike the other parts.
		if(null != aniMessageItemIcon)
		{
			aniMessageItemIcon.GetBoundaryRect(out tempRt);
			rt.MergeRect(tempRt);
		}
		
		foreach(SpritePlay spr in sprMessageBalloon)
		{
			if(null != spr && spr.IsActive()==true)
			{
				spr.GetBoundaryRect(out tempRt);
				rt.MergeRect(tempRt);
			}
		}
	}

	/// <summary>
	/// Chooses the System, Match, Present or Visitor subclass by messageType, then copies the
	/// identifiers shared by all types.
	/// </summary>
	public	static	MessageTypeBase		CreateMessageType(PlayObjectBase parentBase,UserMessengerData messengerData)
	{
		
			MessageTypeBase	messageTypeBase = null;
		if(MESSENGER_MESSAGETYPE.SYSTEM == messengerData.messageType)
			{
			messageTypeBase	= new MessageTypeSystem(parentBase, messengerData);
			}
		else if(MESSENGER_MESSAGETYPE.MATCH == messengerData.messageType)
			{
			messageTypeBase	= new MessageTypeMatch(parentBase, messengerData);
		}
		else if(MESSENGER_MESSAGETYPE.PRESENT == messengerData.messageType)
			{
			messageTypeBase	= new MessageTypePresent(parentBase, messengerData);
		}
		else if(MESSENGER_MESSAGETYPE.VISITOR == messengerData.messageType)
		{
			messageTypeBase	= new MessageTypeVisitor(parentBase, messengerData);
		}

		messageTypeBase.presentGoods = messengerData.presentGoods;
		messageTypeBase.sn = messengerData.sn;
		messageTypeBase.local_sn = messengerData.local_sn;
			return messageTypeBase;		
	}
	
	public virtual void ActivateMessageItemIcon()
	{
		if(null != aniMessageItemIcon)
		{
			aniMessageItemIcon.Active();
		}
	}

	protected void InitMessageImageOnly(PlayObjectBase parentObject)
	{


		// Only creates the balloon pieces. The corner gets a provisional position, and
		// AdjustMessageBalloon places it and the rest.
		sprMessageBalloon[0] = SpritePlay.CreateSpritePlay(parentObject, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_NONE_BOTTOM_LEFT);
		sprMessageBalloon[0].SetPosition(252, -52);
		
		sprMessageBalloon[1] = SpritePlay.CreateSpritePlay(parentObject, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_NONE_LEFT);
		
		sprMessageBalloon[3] = SpritePlay.CreateSpritePlay(parentObject, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_NONE_LEFT);		
		sprMessageBalloon[3].SetScale(1,-1);
		
		sprMessageBalloon[2] = SpritePlay.CreateSpritePlay(parentObject, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_NONE_MIDDLE);
	}
	
	/// <summary>
	/// Stretches the middle to height pixels, centred at y 52, and puts each cap half a cap height
	/// beyond its end with a 2 px overlap. Example with height 28 and a 10 px cap: upper cap at 52
	/// - 14 - 5 + 2 = 35, lower cap at 52 + 14 + 5 - 2 = 69.
	/// </summary>
	protected void AdjustMessageBalloon(float height)
	{
		float positionFactor = 52;
		
		sprMessageBalloon[2].SetScaleYPixel(height);
		sprMessageBalloon[2].SetPosition(562, positionFactor);
		
		sprMessageBalloon[0].SetPosition(252, 52);
		SERect testRect;
		sprMessageBalloon[1].GetBoundaryRect(out testRect);
		sprMessageBalloon[1].SetPosition(562, positionFactor - height/2 - testRect.height/2 + 2);
		sprMessageBalloon[3].SetPosition(562, positionFactor + height/2 + testRect.height/2 - 2);
	}
	
	/// <summary>
	/// Read rows switch to the READ_MESSAGE motions: the corner uses the base motion, the middle
	/// the next one and both caps the one after. Unread rows keep their creation motion.
	/// </summary>
	protected void MessageReadCheck(bool bRead)
	{
		if(bRead==true)
		{
			sprMessageBalloon[0].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE);
			sprMessageBalloon[1].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 2);
			sprMessageBalloon[2].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 1);
			sprMessageBalloon[3].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 2);
		}
	}

	/// <summary>
	/// Applies the same motions as MessageReadCheck, but unconditionally. It then re-lays the
	/// balloon at the 28 px height that the subclass constructors use.
	/// </summary>
	public void SetReadMessageContent()
	{
		sprMessageBalloon[0].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE);
		sprMessageBalloon[1].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 2);
		sprMessageBalloon[2].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 1);
		sprMessageBalloon[3].SetMotion((int)MESSENGER_SPR_BALOON_MOTION.READ_MESSAGE + 2);
		

		AdjustMessageBalloon(28f);

	}
	
	/// <summary>
	/// Branches on the name object's play-object type, since system rows use a sprite and the
	/// others a text mesh.
	/// </summary>
	public		void		SetZTest()
	{
		if(messageUserName.GetPlayObjectType() == enPlayObjectType.SPR)
		{
			(messageUserName as SpritePlay).SetZTest();
		}
		else if(messageUserName.GetPlayObjectType() == enPlayObjectType.TEXT)
		{
			(messageUserName as SETextMesh_Play).textMesh.SetZTest();
		}
		
		txtMessage.textMesh.SetZTest();
		txtMessageOneLine.textMesh.SetZTest();
		txtMessageFullContent.textMesh.SetZTest();
		
		for(int i=0; i<sprMessageBalloon.Length; ++i)
		{
			sprMessageBalloon[i].SetZTest();
		}

		if(null != aniMessageItemIcon)
		{
			aniMessageItemIcon.SetZTest();
		}
	}

	/// <summary>
	/// Empty defaults; the Present and Visitor types override PushMessageIcon.
	/// </summary>
	public virtual void InitMessage()
	{
	}
	public virtual void	ReadMessage()
	{
	}
	public virtual void	PushMessageIcon()
	{
	}
}
