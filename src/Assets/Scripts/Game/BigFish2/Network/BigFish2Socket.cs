/*
 * Splits a TCP byte stream into game packets. Each message is a 4-byte header, holding a
 * big-endian 16-bit body size and a 16-bit packet code, followed by a body of that size.
 * TriggerReading clears the receive buffer and asks for the header. Each call to OnReadCompleted
 * then advances a two-state machine kept in m_packetMode, asking again for whatever bytes are
 * still missing until the header or body is complete. A finished body is decoded into a packet
 * type chosen by its code and passed to the receive handler; on success the cycle starts over with
 * the next header. Non-success codes are returned from OnReadCompleted and also sent to the error
 * handler.
 */
using System;
using System.Net.Sockets;
using CyleDor.Foundation.Network.NWI;
using ElmeMex.Game.BigFish2.Packet;

namespace ElmeMex.Game.BigFish2
{
    // packet mode
    enum PACKET_MODE
    {
	    /// <summary>
	    /// Waiting for the 4-byte header; the amount requested is 4 minus the bytes already
	    /// buffered.
	    /// </summary>
	    HEADER  = 0,
	    /// <summary>
	    /// Waiting for the body; m_recvPacketSize bytes are expected, counted after the header
	    /// bytes were cleared from the buffer.
	    /// </summary>
	    DATA    = 1,
    };

    /// <summary>
    /// The receive state lives in the fields at the end of the class and is shared by the header
    /// and body steps, so only one incoming packet is tracked at a time.
    /// </summary>
    class BigFish2Socket : BasicSocket
    {
        /// <summary>
        /// Hands the already connected TcpClient to the base class through SetClient.
        /// </summary>
        public BigFish2Socket(TcpClient client)
        {
            SetClient(client);
        }

        /// <summary>
        /// Called with each fully decoded packet; its return value decides whether the next header
        /// read is issued.
        /// </summary>
        public RecvPacketHandler RecvPacketHandler
        {
            set { m_recvPacketHandler = value; }
        }
        /// <summary>
        /// Receives every non-success code from OnReadCompleted and the read or write codes from
        /// OnIOError.
        /// </summary>
        public ErrorHandler ErrHandler
        {
            set { m_errHandler = value; }
        }
        /// <summary>
        /// Holds the text of the last I/O exception or the invalid-code message; nothing here
        /// clears it between packets.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_errMessage; }
        }
        /// <summary>
        /// Value returned by the most recent Read call made for a header or a body.
        /// </summary>
        public int ReadByte
        {
            get { return m_readByte; }
        }

        /// <summary>
        /// Starts a fresh receive cycle: emptying the buffer first makes the header request 4 -
        /// GetRecvBufSize() ask for all 4 bytes. Returns ERR_NETWORK_IO_READ if Read throws, and
        /// unlike OnReadCompleted it does not call the error handler.
        /// </summary>
        public ERR_CODE TriggerReading()
        {
            ERR_CODE errCode = ERR_CODE.ERR_SUCCESS;

            ResetRecvBuf();

            errCode = IssueRecvPacketHeader();

            return errCode;
        }

        public void SendPacket(SmartPacket packet)
        {
            // PrepareSendBuffer runs before EncodedBuffer is handed to Write.
            packet.PrepareSendBuffer();
            // Any exception from Write is caught and dropped here; neither the caller nor the
            // error handler hears of it.
            try
            {
                Write(packet.EncodedBuffer);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Advances the receive state machine after readBytes arrived. A count of 0 is taken as the
        /// peer closing the connection. Otherwise the current mode picks the header or body step,
        /// and each step either asks for the missing bytes or finishes its stage.
        /// </summary>
        public ERR_CODE OnReadCompleted(int readBytes)
        {
            ERR_CODE errCode = ERR_CODE.ERR_SUCCESS;
            
            if (readBytes == 0)	// Connection closed gracefully...
            {
                errCode = ERR_CODE.ERR_NETWORK_CONNECTION_CLOSED;
            }
            else
            {
                switch (m_packetMode)
                {
                    case PACKET_MODE.HEADER: errCode = OnRecvPacketHeader(); break;
                    case PACKET_MODE.DATA: errCode = OnRecvPacketData(); break;
                }
            }

            // Every non-success result, including one passed back from the receive handler, goes
            // to the error handler before it is returned.
            if (errCode != ERR_CODE.ERR_SUCCESS && m_errHandler != null)
            {
                m_errHandler(errCode);
            }

            return errCode;
        }

        protected void OnWriteCompleted()
        {
        }

        /// <summary>
        /// Keeps the exception text for ErrorMessage and maps the failing direction to
        /// ERR_NETWORK_IO_READ or ERR_NETWORK_IO_WRITE; the message is stored even when no handler
        /// is set.
        /// </summary>
        protected void OnIOError(Exception e, bool isReading)
        {
            m_errMessage = e.Message;
            if (m_errHandler != null)
            {
                if (isReading)
                {
                    m_errHandler(ERR_CODE.ERR_NETWORK_IO_READ);
                }
                else
                {
                    m_errHandler(ERR_CODE.ERR_NETWORK_IO_WRITE);
                }
            }
        }

        /// <summary>
        /// Sets the mode before reading so that the next OnReadCompleted runs the header step. Only
        /// the missing bytes are requested: with 1 header byte buffered, this calls Read(3).
        /// </summary>
        private ERR_CODE IssueRecvPacketHeader()
        {
            m_packetMode = PACKET_MODE.HEADER;
            try
            {
                m_readByte = Read(4 - GetRecvBufSize());
            }
            catch (System.Exception)
            {
                return ERR_CODE.ERR_NETWORK_IO_READ;
            }
            return ERR_CODE.ERR_SUCCESS;
        }

        /// <summary>
        /// Same as the header request but for the body: with m_recvPacketSize 32 and 20 bytes
        /// already buffered, this calls Read(12).
        /// </summary>
        private ERR_CODE IssueRecvPacketData()
        {
            m_packetMode = PACKET_MODE.DATA;
            try
            {
                m_readByte = Read(m_recvPacketSize - GetRecvBufSize());
            }
            catch (System.Exception)
            {
                return ERR_CODE.ERR_NETWORK_IO_READ;
            }
            return ERR_CODE.ERR_SUCCESS;

        }
        
        private ERR_CODE OnRecvPacketHeader()
        {
            // A short header read loops back for the rest without parsing anything.
            if (GetRecvBufSize() < 4)
            {
                return IssueRecvPacketHeader();
            }

            byte[] recvBuf = GetRawRecvBuf();
            // Bytes 0 and 1 are the size and bytes 2 and 3 the code, both big-endian: 0x00 0x20
            // 0x00 0x05 gives size 32 and code 5.
            m_recvPacketSize = (ushort)((recvBuf[0] << 8) + recvBuf[1]);
            m_recvPacketCode = (ushort)((recvBuf[2] << 8) + recvBuf[3]);
            // Sizes below 16 are rejected and no further read is issued, so the receive cycle
            // stops here.
            if (m_recvPacketSize < 16)
            {
                return ERR_CODE.ERR_PACKET_SIZE;
            }

            // The header bytes are dropped so the body starts at offset 0 and GetRecvBufSize()
            // counts only body bytes against m_recvPacketSize.
            ResetRecvBuf();

            return IssueRecvPacketData();

        }
        
        private ERR_CODE OnRecvPacketData()
        {
            ERR_CODE errCode = ERR_CODE.ERR_SUCCESS;
            // Partial body: request the remainder and keep the mode at DATA.
            if (m_recvPacketSize > GetRecvBufSize())
            {
                return IssueRecvPacketData();
            }

            ISmartStream iStream = new ISmartStream();
            uint rawPos = 0;
            iStream.SetBuffer(GetRawRecvBuf(), ref rawPos);
            // A rawPos still 0 after SetBuffer is treated as a size error, and no packet is built.
            if (rawPos != 0)
            {
                // Codes without a matching type yield null and end the cycle with
                // ERR_INVALID_PACKET_CODE, plus a message naming the code.
                SmartPacket packet = CreateSmartPacket(m_recvPacketCode);
                if (packet != null)
                {
                    // A false result from DoDecoding becomes ERR_PACKET_DATA, and the handler is
                    // not called.
                    if (packet.DoDecoding(iStream))
                    {
                        if (m_recvPacketHandler != null)
                        {
                            // The next header read is issued only when the handler returns success
                            // and the socket is still connected. Any other handler result is
                            // returned as is. With no handler set, errCode stays ERR_SUCCESS and
                            // no new read is issued.
                            errCode = m_recvPacketHandler(packet);
                            if (errCode == ERR_CODE.ERR_SUCCESS)
                            {
                                if (!Connected)
                                {
                                    errCode = ERR_CODE.ERR_NETWORK_SOCKET_CLOSED;
                                    // XXX: As of now, this error code does not mean that the client really destroyed socket.
                                    // This is just to break from packet decoding.
                                }
                                else
                                {
                                    // Issue reading again...
                                    ResetRecvBuf();
                                    errCode = IssueRecvPacketHeader();
                                }
                            }
                        }
                    }
                    else
                    {
                        errCode = ERR_CODE.ERR_PACKET_DATA;
                    }

                    // The packet is disposed once handling ends, whether decoding and the handler
                    // succeeded or not.
                    packet.Dispose();
                }
                else
                {
                    m_errMessage = String.Format("Received invalid packet code ({0})", m_recvPacketCode);
                    errCode = ERR_CODE.ERR_INVALID_PACKET_CODE;
                }
            }
            else
            {
                errCode = ERR_CODE.ERR_PACKET_SIZE;
            }
            // The stream is disposed on every path except the early partial-body return, which
            // happens before it is created.
            iStream.Dispose();

            return errCode;
        }

        /// <summary>
        /// Maps the wire code to a new, empty packet of the matching type. A code without a case
        /// leaves packet null, which OnRecvPacketData reports as an invalid code.
        /// </summary>
        private SmartPacket CreateSmartPacket(ushort packetCode)
        {
            SmartPacket packet = null;
            // The ushort is cast straight to PACKET_CODE, so any 16-bit value passes here and is
            // filtered only by the switch.
            PACKET_CODE code = (PACKET_CODE)packetCode;
            switch (code)
            {
                case PACKET_CODE.HELLO: packet = new HelloPacket(); break;
                case PACKET_CODE.CLOSE_CONNECTION: packet = new CloseConnectionPacket(); break;
                case PACKET_CODE.KEEP_ALIVE: packet = new KeepAlivePacket(); break;
                case PACKET_CODE.CHECK_USER_ID: packet = new CheckUserIDPacket(); break;
                case PACKET_CODE.CHECK_NICKNAME: packet = new CheckNicknamePacket(); break;
                case PACKET_CODE.GET_GUEST_ID: packet = new GetGuestIDPacket(); break;
                case PACKET_CODE.REGISTER_USER: packet = new RegisterUserPacket(); break;
                case PACKET_CODE.LOGIN: packet = new LoginPacket(); break;
                case PACKET_CODE.SYNC: packet = new SyncPacket(); break;
                case PACKET_CODE.LOGOUT: packet = new LogoutPacket(); break;
                case PACKET_CODE.CONVERT_USER: packet = new ConvertUserPacket(); break;
                case PACKET_CODE.READ_NOTICE: packet = new ReadNoticePacket(); break;
                case PACKET_CODE.CHANGE_NICKNAME: packet = new ChangeNicknamePacket(); break;
                case PACKET_CODE.NOTIFY_MISSION_UPDATED: packet = new NotifyMissionUpdatedPacket(); break;
                case PACKET_CODE.BUY_GOODS: packet = new BuyGoodsPacket(); break;
                case PACKET_CODE.NOTIFY_BUY_GOODS_COMPLETED: packet = new NotifyBuyGoodsCompletedPacket(); break;
                case PACKET_CODE.NOTIFY_INVENTORY_SLOT_UPDATED: packet = new NotifyInventorySlotUpdatedPacket(); break;
                case PACKET_CODE.MOVE_ITEM: packet = new MoveItemPacket(); break;
                case PACKET_CODE.USE_ITEM: packet = new UseItemPacket(); break;
                case PACKET_CODE.EQUIP_ITEM: packet = new EquipItemPacket(); break;
                case PACKET_CODE.ACTIVATE_ITEM: packet = new ActivateItemPacket(); break;
                case PACKET_CODE.GET_AQUARIUM_INFO: packet = new GetAquariumInfoPacket(); break;
                case PACKET_CODE.GET_AQUARIUM_DETAIL: packet = new GetAquariumDetailPacket(); break;
                case PACKET_CODE.USE_AQUARIUM_ITEM: packet = new UseAquariumItemPacket(); break;
                case PACKET_CODE.POSITION_ITEM: packet = new PositionItemPacket(); break;
                case PACKET_CODE.CHANGE_FISH_STATE: packet = new ChangeFishStatePacket(); break;
                case PACKET_CODE.SELL_ITEM_IN_AQUARIUM: packet = new SellItemInAquariumPacket(); break;
                case PACKET_CODE.NOTIFY_AQUA_OBJECT_UPDATED: packet = new NotifyAquaObjectUpdatedPacket(); break;
                case PACKET_CODE.NOTIFY_AQUA_ITEM_UPDATED: packet = new NotifyAquaItemUpdatedPacket(); break;
                case PACKET_CODE.NOTIFY_AQUARIUM_UPDATED: packet = new NotifyAquariumUpdatedPacket(); break;
                case PACKET_CODE.GET_STAGE_INFO: packet = new GetStageInfoPacket(); break;
                case PACKET_CODE.GET_STAGE_DETAIL: packet = new GetStageDetailPacket(); break;
                case PACKET_CODE.NOTIFY_STAGE_UPDATED: packet = new NotifyStageUpdatedPacket(); break;
                case PACKET_CODE.NOTIFY_CHARACTER_UPDATED: packet = new NotifyCharacterUpdatedPacket(); break;
                case PACKET_CODE.NOTIFY_INVENTORY_UPDATED: packet = new NotifyInventoryUpdatedPacket(); break;
                case PACKET_CODE.GET_MINIGAME_INFO: packet = new GetMiniGameInfoPacket(); break;
                case PACKET_CODE.GET_RECORD: packet = new GetRecordPacket(); break;
                case PACKET_CODE.NOTIFY_ITEM_SOLD: packet = new NotifyItemSoldPacket(); break;
                case PACKET_CODE.PLAY_SINGLE_RESULT: packet = new PlaySingleResultPacket(); break;
                case PACKET_CODE.PLAY_SINGLE_RECORD: packet = new PlaySingleRecordPacket(); break;
                case PACKET_CODE.PLAY_MINIGAME_RESULT: packet = new PlayMiniGameResultPacket(); break;
                case PACKET_CODE.CREATE_COIN: packet = new CreateCoinPacket(); break;
                case PACKET_CODE.ACHIEVE_MISSION: packet = new AchieveMissionPacket(); break;
                case PACKET_CODE.ACQUIRE_ITEM: packet = new AcquireItemPacket(); break;
                case PACKET_CODE.UPDATE_LEVEL: packet = new UpdateLevelPacket(); break;
                case PACKET_CODE.NOTIFY_POINT_UPDATED: packet = new NotifyPointUpdatedPacket(); break;
                case PACKET_CODE.GET_GIFT_BOX: packet = new GetGiftBoxPacket(); break;
                case PACKET_CODE.RECEIVE_GIFT: packet = new ReceiveGiftPacket(); break;
                case PACKET_CODE.NOTIFY_GIFT_ARRIVED: packet = new NotifyGiftArrivedPacket(); break;
                case PACKET_CODE.CHANGE_COUNTRY_CODE: packet = new ChangeCountryCodePacket(); break;
                case PACKET_CODE.SELL_ITEM_IN_INVENTORY: packet = new SellItemInInventoryPacket(); break;
                case PACKET_CODE.MOVE_FISH: packet = new MoveFishPacket(); break;
                case PACKET_CODE.SET_USER_DATA: packet = new SetUserDataPacket(); break;
                case PACKET_CODE.BUY_MULTIPLE_GOODS: packet = new BuyMultipleGoodsPacket(); break;
                case PACKET_CODE.RESURRECT_FISH: packet = new ResurrectFishPacket(); break;
                case PACKET_CODE.NOTIFY_RANK_UPDATED: packet = new NotifyRankUpdatedPacket(); break;
                case PACKET_CODE.ADD_FRIENDS: packet = new AddFriendsPacket(); break;
                case PACKET_CODE.GET_FRIEND_LIST: packet = new GetFriendListPacket(); break;
                case PACKET_CODE.GET_FRIEND_LIST_REPLY: packet = new GetFriendListReplyPacket(); break;
                case PACKET_CODE.ADD_FRIEND_WITH_NICKNAME: packet = new AddFriendWithNicknamePacket(); break;
                case PACKET_CODE.NOTIFY_FRIEND_ONLINE_UPDATED: packet = new NotifyFriendOnlineUpdatedPacket(); break;
                case PACKET_CODE.REQUEST_MATCHING: packet = new RequestMatchingPacket(); break;
                case PACKET_CODE.NOTIFY_FRIEND_REQUESTED_MATCHING: packet = new NotifyFriendRequestedMatchingPacket(); break;
                case PACKET_CODE.NOTIFY_FRIEND_POINT_UPDATED: packet = new NotifyFriendPointUpdatedPacket(); break;
                case PACKET_CODE.GET_USER_AQUARIUM: packet = new GetUserAquariumPacket(); break;
                case PACKET_CODE.DO_ACTION: packet = new DoActionPacket(); break;
                case PACKET_CODE.GET_CFGIFT_BOX: packet = new GetCFGiftBoxPacket(); break;
                case PACKET_CODE.RECEIVE_CFGIFT: packet = new ReceiveCFGiftPacket(); break;
                case PACKET_CODE.USE_AQUARIUM_ITEM_TO_OTHER: packet = new UseAquariumItemToOtherPacket(); break;
                case PACKET_CODE.JOIN_LOBBY: packet = new JoinLobbyPacket(); break;
                case PACKET_CODE.LEAVE_LOBBY: packet = new LeaveLobbyPacket(); break;
                case PACKET_CODE.MAKE_ROOM: packet = new MakeRoomPacket(); break;
                case PACKET_CODE.FIND_ROOM: packet = new FindRoomPacket(); break;
                case PACKET_CODE.NOTIFY_USER_ENTERED_ROOM: packet = new NotifyUserEnteredRoomPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_ENTERED_ROOM: packet = new NotifyOppoEnteredRoomPacket(); break;
                case PACKET_CODE.EXIT_ROOM: packet = new ExitRoomPacket(); break;
                case PACKET_CODE.NOTIFY_ROOM_FROZEN: packet = new NotifyRoomFrozenPacket(); break;
                case PACKET_CODE.SET_READY: packet = new SetReadyPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_SET_READY: packet = new NotifyOppoSetReadyPacket(); break;
                case PACKET_CODE.NOTIFY_GAME_STARTED: packet = new NotifyGameStartedPacket(); break;
                case PACKET_CODE.SIGNAL_OTHERS: packet = new SignalOthersPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_SIGNALED: packet = new NotifyOppoSignaledPacket(); break;
                case PACKET_CODE.NOTIFY_USER_LEFT_LOBBY: packet = new NotifyUserLeftLobbyPacket(); break;
                case PACKET_CODE.PLAY_MULTI_START: packet = new PlayMultiStartPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_PLAYED_START: packet = new NotifyOppoPlayedStartPacket(); break;
                case PACKET_CODE.PLAY_MULTI_END: packet = new PlayMultiEndPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_PLAYED_END: packet = new NotifyOppoPlayedEndPacket(); break;
                case PACKET_CODE.PLAY_MULTI_ITEM: packet = new PlayMultiItemPacket(); break;
                case PACKET_CODE.NOTIFY_OPPO_PLAYED_ITEM: packet = new NotifyOppoPlayedItemPacket(); break;
                case PACKET_CODE.NOTIFY_GAME_CLOSED: packet = new NotifyGameClosedPacket(); break;
                case PACKET_CODE.NOTIFY_ROOM_TIMEOUT: packet = new NotifyRoomTimeoutPacket(); break;
                case PACKET_CODE.ACQUIRE_MULTI_ITEM: packet = new AcquireMultiItemPacket(); break;
            }
            return packet;
        }

        /// <summary>
        /// Current stage of the receive state machine; only the two Issue methods set it.
        /// </summary>
        private PACKET_MODE m_packetMode;
        /// <summary>
        /// Body length from the last header. As a ushort it is at most 65535, and it keeps its
        /// value until the next header overwrites it.
        /// </summary>
        private ushort m_recvPacketSize;
        /// <summary>
        /// Packet code from the last header, used to pick the packet type once the body is
        /// complete.
        /// </summary>
        private ushort m_recvPacketCode;

        private int m_readByte;

        private RecvPacketHandler m_recvPacketHandler;
        private ErrorHandler m_errHandler;
        private string m_errMessage;

    }
}
