/*
 * Client TCP connection that frames requests into packets, splits the incoming byte stream back
 * into packets, and hands results to the game a batch at a time. Connect starts an asynchronous
 * connect whose callback starts a SocketThread; OnResponse passes received bytes to ParseResponse,
 * which turns each packet into a Response. Responses, connect and disconnect SocketEvents and
 * ProtocolEvents all go into the synchronized _responses queue, which DispatchResponse drains on
 * its caller's thread, at most 30 items per call. SendMsg gives each request a sequence number and
 * stores its client data under that number for the response to find. OnDisconnect resets the
 * sequence, client data, thread and socket, so the next Connect starts fresh.
 */
using System;
using System.Net.Sockets;  
using System.Collections;
using System.IO;
using System.Threading;
using zlib;
namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// 客户端Socket通讯 
	/// </summary>
	public class SocketConnection
	{
		/// <summary>
		/// Created when the class is first used; its constructor records that thread as the main
		/// thread.
		/// </summary>
		public static readonly SocketConnection instance = new SocketConnection();

		public delegate void SocketEventHandler (SocketEvent evt);
		public delegate void ProtocolEventHandler (ProtocolEvent evt);

		private SocketEventHandler _socketEventHandler;
		public ProtocolEventHandler protocolEventHandler;

		private TcpClient _socket;
		//_connected='true' designates that there is a live 
		//socket connection of some sort (connected _or_ connecting) 
		private volatile bool _connected;

		private string _serverIp;	//服务器IP
		private int _serverPort;	//服务器端口
		private const int STREAM_BUF_LEN = 4096;
		/// <summary>
		/// ParseResponse scans the byte stream for this marker to find where a packet starts.
		/// </summary>
		private const int PACKAGE_HEAD = -1860168940;	//数据头标记 0x91201314

		//顺序计数器 必须和服务器一直
		//这里是生成Request的唯一标记！用于服务器端向客户端返回处理后的结果
		private int _messageSn; 

		//按序 通过索引依次存储Uint8类型数据
		private SocketByte _buf;
		/// <summary>
		/// Working buffer for one ParseResponse call: first the leftover bytes of an incomplete
		/// packet kept in _buf, then the newly received bytes.
		/// </summary>
		private SocketByte _receiveTempBuff;
		/// <summary>
		/// Holds the body of the packet being parsed; cleared and reused for each packet.
		/// </summary>
		private SocketByte _packageBuff;
		/// <summary>
		/// Maps a request's sequence number to its SocketClientVO; replaced by a new empty table on
		/// each disconnect.
		/// </summary>
		private Hashtable _clientDataTable;
		const int MAX_RESPONSE_HANDLE_NUM = 30;	//每帧处理消息上限
		/// <summary>
		/// Mixed queue of Response, SocketEvent and ProtocolEvent objects, filled by callbacks and
		/// parsing and emptied by DispatchResponse.
		/// </summary>
		private Queue _responses; //处理队列

		//发送数据的唯一标记
		private int _sendMessgeSnId; 

		/// <summary>
		/// Failed attempts in a row before RE_CONECT_FAIL is sent instead of CONNECT_FAIL.
		/// </summary>
		private int _connectMaxTimes = 3;	//最大连接次数
		private int _currentConnectedTime; //当前连接次数

		private SocketThread _socketThread;	//Socket线程
		private int mainThreadId;

		/// <summary>
		/// Copied into every parsed instruction; volatile because it is set and read on different
		/// threads.
		/// </summary>
		private volatile bool _backType;

		public SocketConnection()
		{
			// Synchronized: SendMsg adds on the main thread while ParseResponse removes on the read thread.
			_clientDataTable = Hashtable.Synchronized(new Hashtable()); //HashTable 哈希表

			_connected = false;

			_buf = new SocketByte(STREAM_BUF_LEN);

			_receiveTempBuff = new SocketByte(STREAM_BUF_LEN);

			_packageBuff = new SocketByte(STREAM_BUF_LEN);

			//同步支持多线程操作
			_responses = Queue.Synchronized(new Queue());
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		public SocketEventHandler socketEventHandler
		{
			get{return _socketEventHandler;}
			set{_socketEventHandler = value;}
		}

		/**
		 * @return the Socket
		 */
		public TcpClient socket
		{
			get{return _socket;}
		}
			
		/**
		 * @return 是否连接
		 */
		public bool connected
		{
			get{return _connected;}
		}

		public Queue responese
		{
			get{return _responses;}
		}

		public int GetResponsesCount
		{
			get{
				if(_responses == null){
					return 0;
				}
				return _responses.Count;
			}
		}

		public bool backType
		{
			get{
				return _backType;
			}
			set{
				_backType = value;
			}
		}

		/// <summary>
		/// True only on the thread that constructed this object, which for instance is the thread
		/// that first used the class.
		/// </summary>
		public bool isMainThread(){
			if(Thread.CurrentThread.ManagedThreadId == mainThreadId){
				return true;
			}else{
				return false;
			}
		}

		/// <summary>
		/// Queued events stay, but DispatchResponse then only dequeues them, since it skips null
		/// handlers.
		/// </summary>
		public void ClearEvent(){
			socketEventHandler = null;
			protocolEventHandler = null;
		}
		/**
		 * @param serIp  IP地址
		 * @param serPort 端口号
		 */
		public void Connect(string serIp, int serPort)
		{	
			_serverIp = serIp;
			_serverPort = serPort;
			
			//如果已连接先关闭 本对象依旧存在 等待GC垃圾回收
			if (_connected)
			{
				// Closes the old connection with no event and an emptied queue; this also nulls
				// _socket, so a new TcpClient is made below.
				Disconnect(false, true, -1001);
			}
			UnityEngine.Debug.Log("CONNECTING [" + _serverIp + ":" + _serverPort + "] ...");
			//开始连接服务器
			try
			{
				// A new client and fresh buffers are made only when no socket exists, as after
				// every disconnect, so partial-packet bytes from an old connection are dropped.
				if (_socket == null)
				{
					//TCP连接
					_socket = new TcpClient();
					_socket.NoDelay = true;
					_socket.Client.SendBufferSize = 65000;
					_socket.ReceiveBufferSize = 65000;
					_socket.SendTimeout = 5000;
					_buf = new SocketByte(STREAM_BUF_LEN);
					_receiveTempBuff = new SocketByte(STREAM_BUF_LEN);
					_packageBuff = new SocketByte(STREAM_BUF_LEN);
				}

				// BeginConnect returns at once; OnConnect runs later as its callback, usually on
				// another thread.
				_socket.BeginConnect(_serverIp, _serverPort, new AsyncCallback(OnConnect), _socket);

			}catch (Exception e)
			{
				// Counts the failure: with a limit of 3, failures in a row give CONNECT_FAIL,
				// CONNECT_FAIL, then RE_CONECT_FAIL, and the count starts over. Events are queued
				// only when a socketEventHandler is set at this moment, and reach it through
				// DispatchResponse.
				_currentConnectedTime ++;
				if(_currentConnectedTime >= _connectMaxTimes){
					_currentConnectedTime = 0;
					//派发重连接失败
					if(socketEventHandler != null){
						SocketEvent evt = new SocketEvent("RE_CONECT_FAIL");
						//将错误码 
						if(e is SocketException){
							int errorCode = (e as SocketException).ErrorCode;
							evt.errorCodeId = errorCode;
						}
						_responses.Enqueue(evt);
					}
				}else{
					if(socketEventHandler != null){
						SocketEvent evt = new SocketEvent("CONNECT_FAIL");
						//将错误码 
						if(e is SocketException){
							int errorCode = (e as SocketException).ErrorCode;
							evt.errorCodeId = errorCode;
						}
						_responses.Enqueue(evt);
					}
				}

				LogManager.instance.Log("Socket开始Connect错误: " + e.Message + e.StackTrace, "NORMAL");
			}
		}
		
		/// <summary>
		/// Completes the connect begun in Connect; a success resets the failure count, and failures
		/// are counted and reported the same way as there.
		/// </summary>
		private void OnConnect(IAsyncResult ar)
		{
			try
			{
				_socket.EndConnect(ar);

				//清楚尝试连接次数
				_currentConnectedTime = 0;

				//准备流对象
				_socketThread = new SocketThread();
				// The thread is started before _connected becomes true, so SendMsg, which checks
				// _connected, does not reach a missing _socketThread.
				_socketThread.Init(_socket.Client);
				_socketThread.Start();

				UnityEngine.Debug.Log("SERVER [" + _serverIp + ":" + _serverPort + "] CONNECTED SUCCESS...");

				_connected = true;

				//建立连接派发连接事件
				if(socketEventHandler != null){
					SocketEvent evt = new SocketEvent("CONNECT");
					_responses.Enqueue(evt);
				}

			} catch (Exception e) //出现错误 派发连接错误事件
			{
				_currentConnectedTime ++;
				if(_currentConnectedTime >= _connectMaxTimes){
					_currentConnectedTime = 0;
					//派发重连接失败
					if(socketEventHandler != null){
						SocketEvent evt = new SocketEvent("RE_CONECT_FAIL");
						//将错误码 
						if(e is SocketException){
							int errorCode = (e as SocketException).ErrorCode;
							evt.errorCodeId = errorCode;
						}
						_responses.Enqueue(evt);
					}
				}else{
					if(socketEventHandler != null){
						SocketEvent evt = new SocketEvent("CONNECT_FAIL");
						//将错误码 
						if(e is SocketException){
							int errorCode = (e as SocketException).ErrorCode;
							evt.errorCodeId = errorCode;
						}
						_responses.Enqueue(evt);
					}
				}

				LogManager.instance.Log("Socket回调Connect后错误: " + e.Message + e.StackTrace, "NORMAL");
			}
		}

		/// <summary>
		/// Treats stream.position as the received byte count. Returns true when parsing threw;
		/// Responses queued before the throw stay queued.
		/// </summary>
		public bool OnResponse (SocketStream stream){
			//解析出来的模块 命令 返回结果
			int dest = 0;
			int cmdType = 0;
			int packSize = 0;
			bool isBackError = false;
			try {
				packSize = stream.position;
				ParseResponse(stream.srcBuf, packSize, out dest, out cmdType); 

			} catch (Exception e) {//读取错误
				isBackError = true;
				LogManager.instance.Log("Socket解析发送过来的数据包错误  包大小=" + 
					packSize + "  dest=" + dest + "  cmd=" + cmdType + " : " 
					+ e.Message + "," +  e.StackTrace, "WARNING");
			}
			return isBackError;
		}

		/// <summary>
		/// Joins leftover bytes with the new ones, cuts out every complete packet and queues one
		/// Response for each, then keeps any incomplete tail in _buf. A packet is a 4-byte head
		/// marker, a 4-byte body length, then the body.
		/// </summary>
		private void ParseResponse (byte[] srcBytes, int dataAvailable, out int outDest, out int outCmd) {
			outDest = 0;
			outCmd = 0;

			_receiveTempBuff.Clear();

			int bufLen = 0;
			// _buf is emptied once copied, so if this call throws later the unread bytes are not
			// kept for the next call.
			if (_buf.realLength > 0) {
				bufLen = _buf.realLength;
				_receiveTempBuff.CopyIn(_buf.srcBuf, 0, _buf.realLength, 0);
				_buf.Clear();
			}

			//写入接收到的字节流
			_receiveTempBuff.CopyIn(srcBytes, bufLen, dataAvailable, 0);

			//临时字节数组
			_receiveTempBuff.position = 0;
			//每一个数据包最小长度为 4字节数据头标记 + 4字节长度标记 <预防读取不出数据头而出现死循环>
			while (_receiveTempBuff.realLength - _receiveTempBuff.position >= 8) {

				//读取int  前四位为数据头标记
				int head = _receiveTempBuff.ReadInt();

				// Scans one byte at a time: after a failed 4-byte read, moving back 3 makes the
				// next ReadInt start one byte later. When fewer than 8 bytes remain the call
				// throws, ending parsing of these bytes.
				while (head != PACKAGE_HEAD) {
					//往后走三个字节
					_receiveTempBuff.position -= 3; 

					//再判断一次是否满足最小数据 这里直接查找指定字符串也可以
					if (_receiveTempBuff.realLength - _receiveTempBuff.position >= 8) {
						//重新读取包头
						head = _receiveTempBuff.ReadInt();
					} else {
						//从头部读取一个包的数据头为 0x91201314
						LogManager.instance.Log("读取不到数据头", "WARNING");
						throw (new Exception("读取不到数据头"));
					}
				}

				//读取4位包长
				int packageSize = _receiveTempBuff.ReadInt();
				// The length counts only the body after the 8 header bytes; a negative value
				// throws.
				if (packageSize < 0) {
					LogManager.instance.Log("数据包长度错误: " + packageSize, "WARNING");
					throw (new Exception("数据包长度错误"));
				}

				//判断是否满足最小数据 第二次调用了这个
				if (_receiveTempBuff.realLength - _receiveTempBuff.position < packageSize) {
					//包不足 等待下一条数据包 位置移动到这次循环之前的位置
					_receiveTempBuff.position -= 8;
					//计算剩余数据还有多少位
					int availableLen = _receiveTempBuff.realLength - _receiveTempBuff.position;
					//将剩余数据拷贝到Buf缓冲区中  以便缓存下次接受数据包
					_buf.CopyIn(_receiveTempBuff.srcBuf, 0, availableLen, _receiveTempBuff.position);
					//结束循环 等待下一次ParseResponse
					return;
				}

				//将正确的数据包拷贝到一个新建的buff中
				_packageBuff.Clear();
				// Copies the body to the start of _packageBuff, taking it from _receiveTempBuff's
				// current position.
				_packageBuff.CopyIn(_receiveTempBuff.srcBuf, 0, packageSize, _receiveTempBuff.position);
				_packageBuff.position = 0;

				//剩余数据的下标 每解析一个包就增加下标
				_receiveTempBuff.position += packageSize;

				SocketByte buff = _packageBuff; 

				//响应数据包 按照步骤解析出各个要素 为固定格式 若改动Socket协议则这里要修改
				int checkCode = buff.ReadInt();
				int sn = buff.ReadInt();
				int dest = buff.ReadInt();
				outDest = dest;

				int cmd = buff.ReadInt();
				outCmd = cmd;

				byte jsonFrom = buff.ReadByte();
				sbyte stateCode = buff.ReadSByte();
				double requestServerTime = buff.ReadDouble();
				double serverDoTime = buff.ReadDouble();
				bool isCompress = buff.ReadBoolean();

				int jsonStrLength = buff.ReadInt();

				//从消息池中移除消息的引用
				SocketRequestManager.instance.RemoveRequest(sn, dest, cmd);

				//从池中创建响应类
				Response response = SocketResponsePool.instance.GetVO();
				response.dest = dest;
				response.cmd = cmd;
				response.sn = sn;
				response.stateCode = stateCode;
				// Only states 0 and 5 get an instruction here; other states set none.
				switch (response.stateCode) {
				// 0 正常 2命令解析错误 3没有权限 4验证码错误
				// 5服务器维护  6服务器超时 7命令未定义	8找不到服务器-1 Error(程序异常)		
				case 0:
				case 5:
					object recvValue = null;
					// The payload is read only when its full length is present and jsonFrom is 0;
					// otherwise the instruction's data stays null.
					if (jsonStrLength > 0 && buff.realLength - buff.position >= jsonStrLength) {
						//解析jsonString
						if (jsonFrom == 0) {
							CJsonVO cjsonVo = CJsonPool.instance.GetVO(dest, cmd, jsonStrLength);
							cjsonVo.SetBytes(buff, jsonStrLength);
							buff.position += jsonStrLength;
							// Writing compressed bytes into a ZOutputStream made without a level
							// inflates them into outStream; the VO then takes the inflated bytes
							// and their length.
							if (isCompress) {
								//使用ZLib进行解压 写到一个新的内存流中
								MemoryStream outStream = new MemoryStream();

								//用于解压数据 写入内存流中
								ZOutputStream outZOut = new ZOutputStream(outStream);

								outZOut.Write(cjsonVo.bytes, 0, cjsonVo.GetByteLength());
								outZOut.Close();

								//将内存流中的东西转回以byte[]返回
								byte[] returnBytes = outStream.ToArray();

								outStream.Flush();
								outStream.Close();
								cjsonVo.Init(dest, cmd, returnBytes.Length);
								cjsonVo.bytes = returnBytes;
								cjsonVo.isPool = false;
							}

							recvValue = cjsonVo;

						} else {
							recvValue = null;
						}
					}

					// Takes out the client data SendMsg stored; with none stored the instruction
					// still gets built, with null client data and no loading flag.
					SocketClientVO socketClientVO = _clientDataTable[sn] as SocketClientVO;
					_clientDataTable.Remove(sn);

					Instruction instruction = null;
					if (socketClientVO != null) {
						instruction = new Instruction(dest, cmd, recvValue, "1", 0, 
							socketClientVO.clientData, socketClientVO.isShowLoading, -1, string.Empty);
						instruction.clientSendTime = socketClientVO.clientSendTime;
					} else {
						instruction = new Instruction(dest, cmd, recvValue, "1", 0, 
							null, false, -1, string.Empty);
					}

					instruction.serverDoTime = serverDoTime;
					instruction.requestServerTime = requestServerTime;

					// Reads backType from the shared instance, not from this object.
					instruction.backType = SocketConnection.instance.backType;
					response.instruction = instruction;
					break;
				default:
					// An error state carries no instruction, but its request's client data is dropped too.
					_clientDataTable.Remove(sn);
					break;
				}
				// Every packet queues its Response, error states included, so DoResponse can raise
				// the matching ProtocolEvent.
				_responses.Enqueue(response);
			}

			//循环结束 剩余的数据全部以Buf形式保存
			if ((_receiveTempBuff.realLength - _receiveTempBuff.position) > 0) {
				//计算剩余数据还有多少位
				int availableLen = _receiveTempBuff.realLength - _receiveTempBuff.position;
				//将剩余数据拷贝到Buf缓冲区中  以便缓存下次接受数据包
				_buf.CopyIn(_receiveTempBuff.srcBuf, 0, availableLen, _receiveTempBuff.position);
			}
		}

		/// <summary>
		/// Base64-decodes targetString, inflates it with zlib, and reads the result back as a
		/// string through a SocketStream.
		/// </summary>
		public string DecompressCustomObjectByString (string targetString, int dest, int cmd) {
			byte[] cBytes = Convert.FromBase64String(targetString);
			MemoryStream outStream = new MemoryStream();
			//用于解压数据
			System.IO.Stream outZOut = new ZOutputStream(outStream);
			outZOut.Write(cBytes, 0, cBytes.Length);
			outZOut.Close();

			byte[] returnBytes = outStream.ToArray();
			outStream.Flush();
			outStream.Close();
			SocketStream stream = new SocketStream();
			stream.InitStream(returnBytes.Length);
			stream.CopyIn(returnBytes, 0, 0);
			stream.position = 0;
			return stream.ReadString(stream.Length);
		}

		/// <summary>
		/// Object nodes become a Hashtable and arrays an ArrayList; other values are tried as bool,
		/// int and long in that order, and else taken as the string value. Input that does not
		/// parse gives null and a warning.
		/// </summary>
		public object ParseJsonString (string jsonStr, int dest, int cmd) {
			object returnObj = null; 
			JSONNode jsonNode = JSON.Parse(jsonStr);
			//解析结果为null终止
			if (jsonNode != null) {
				JSONClass jClass = jsonNode.AsObject;
				JSONArray jArray = jsonNode.AsArray;
				//判断解析结果 按照结果创建对原来的SB对象
				if (jClass != null) {
					returnObj = new Hashtable(); 
					SamePropertyObjectUtil.CopyJsonToHashtable (jsonNode, returnObj as Hashtable, true); 
				} else if (jArray != null) {
					returnObj = new ArrayList();
					SamePropertyObjectUtil.CopyJsonValue (jsonNode, returnObj as ArrayList, true);
				} else if (jsonNode.isBool) {
					returnObj = jsonNode.AsBool;
				} else if (jsonNode.isInt) {
					returnObj = jsonNode.AsInt;
				} else if (jsonNode.isLong) {
					returnObj = jsonNode.AsLong;
				} else {
					returnObj = jsonNode.Value;
				}
			} else {
				LogManager.instance.LogWarning("命令返回的JSON结构体异常 dest :" + dest + "  cmd :" + cmd + "  json :" + jsonStr);
			}
			return returnObj;	
		}

		/// <summary>
		/// Dispaches Mesages (events) in the Receive Queue
		/// (should be called once per "frame")
		/// </summary>
		public void DispatchResponse(){
			// Handlers run on the thread that calls this. Past 30 items the rest stays queued for
			// the next call; an exception also ends this call's loop and the remaining items wait.
			Response respones = null;
			try{
				int count = 0;
				
				while(_responses.Count > 0){//消息队列中 有要解析的消息队列
					if(count >= MAX_RESPONSE_HANDLE_NUM){
						break;		
					}else{
						count ++ ;
					}
					object evt = _responses.Dequeue();
					//判断派发消息数据类型 按照不同类型进行分类 解析	  命令解析	连接事件
					if(evt is Response){
						respones = evt as Response;
						if(respones != null){
							DoResponse (respones);
						}	 
					}else if(evt is SocketEvent){//派发连接及重连error消息
						// GameCommandBase.ClearWait runs before the handler, for socket events and
						// protocol errors alike.
						GameCommandBase.ClearWait();
						if(socketEventHandler != null){
							socketEventHandler(evt as SocketEvent);
						}
					}else if(evt is ProtocolEvent){ //派发 派发命令解析error消息
						GameCommandBase.ClearWait();
						if(protocolEventHandler != null){
							protocolEventHandler(evt as ProtocolEvent);
						}
					} 
				} 
			}catch(Exception e){//解析命令/发送 异常
				if(respones != null){
					if(respones != null){
						Instruction ins = respones.instruction;
						if(ins != null){ 
							string exceptionStr = "【Socket 派发消息错误】:" + ins.moduleId + "_" + ins.cmd + ",解析出现问题 请检查";
							exceptionStr += e.Message + ","+  e.StackTrace;
							LogManager.instance.Log(exceptionStr, "WARNING");
						}
					}
				}else{
					LogManager.instance.Log("Socket 派发消息错误: " + e.Message + ","+  e.StackTrace, "WARNING");
				}  
			}
		}

		/// <summary>
		/// A CJsonVO payload is replaced by its value, its byte length is recorded, and the VO goes
		/// back to its pool before dispatch.
		/// </summary>
		private void DoResponse (Response response) {
			sbyte protocol = response.stateCode;
			int dest = response.dest;
			int cmd = response.cmd;
			int sn = response.sn;
			if(response.instruction != null){
				if(response.instruction.serverData != null){
					object serverData = response.instruction.serverData;
					if (serverData is CJsonVO) {
						(serverData as CJsonVO).DoHandler(); 
						response.instruction.serverData = (serverData as CJsonVO).value;
						response.instruction.byteLength = (serverData as CJsonVO).GetByteLength();
						CJsonPool.instance.AddVO(serverData as CJsonVO);
					}
				}
			}
			// State 0 goes to AppFrame; each listed error state queues a ProtocolEvent, only when
			// a protocolEventHandler is set, which this loop or the next DispatchResponse
			// delivers. State 5 carries a parsed instruction yet is still reported as an error;
			// unlisted states are not dispatched.
			switch (protocol) {
				case 0:	//请求成功						指令派发解析					0
					AppFrame.instance.SendSocketInstruction(response.instruction); 
					break;
					//这下面的全部为解析错误				派发解析错误错误类型 仅仅派发解析事件 后面也不会加入到客户端缓存池中
				case 2:	//命令解析错误
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "命令解析错误", response));
					}
					break;
				// 3没有权限 命令对应的权限
				case 3:
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "没有权限", response));
					}
					break;
				// 4验证码错误 用户经常登录 登录界面验证码不停刷新判断命令安全
				case 4:
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "验证码错", response));
					}
					break;
				case 5:	//5	服务器维护
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "服务器维护", response));
					}
					break;
				case -1:	//程序异常
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "ERROR(程序异常)", response));
					}
					break;
				case 6: //服务器超时 定时检测请求有无超时情况 删除超时请求
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "超时", response));
					}
					break;
				case 7: //命令未定义
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "命令未定义", response));
					}
					break;
				case 8:	//找不到服务
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "找不到服务器", response));
					}
					break;
				case 9:	//网络异常
					if(protocolEventHandler != null){
						_responses.Enqueue(new ProtocolEvent("PROTOCOL_STATE_ERROR", protocol, "网络异常", response));
					}
					break;
			}
			// The Response goes back to its pool after the switch, whatever its state.
			if(response != null){
				SocketResponsePool.instance.AddVO(response);
			}
		}

		/**
		 * 发送消息
		 * @param ins
		 */
		public void SendMsg(Instruction instruction) {
			// When not connected the message is dropped; nothing is queued for later.
			if (!_connected || _socket == null) {
				return;
			}
			
			int sn = GetMessageSN();
			Request request = new Request();
			request.sn = sn;
			request.dest = instruction.moduleId;
			request.cmd = instruction.cmd;
			request.sendSysTime = ServerTimeManager .instance.curTime;
			request.value = instruction.serverData;

			if(instruction.socketClientVO != null){
				// Stored only when the instruction has a SocketClientVO; Hashtable.Add throws if
				// that sn is still in the table.
				_clientDataTable.Add(sn, instruction.socketClientVO);
			}
			// duration is 0 when there is no SocketClientVO.
			int duration = instruction.socketClientVO != null ? instruction.socketClientVO.duration : 0;
			SocketRequestManager.instance.AddRequest(sn, instruction.moduleId, instruction.cmd, duration);
			if(_connected){
				WriteToSocket(request);
			}
		}

		/// <summary>
		/// Serializes request.value to JSON, builds body and packet, and hands the bytes to
		/// _socketThread to send. When the stream cannot be written nothing is sent or reported.
		/// </summary>
		private void WriteToSocket (Request request) {
			
			NetworkStream stream = null;
			//判断是否可以写入 不行则断开连接					
			try {
				stream = _socket.GetStream();
			} catch (Exception) {
				// A failed GetStream queues DISCONNECT with -1007 even when no socketEventHandler
				// is set.
				SocketEvent disconnEvt = new SocketEvent("DISCONNECT");
				disconnEvt.errorCodeId = -1007;
				_responses.Enqueue(disconnEvt);
				return;
			}

			//写出字节
			if (stream != null && stream.CanWrite) {
				try {
					//组合发送包
					int len = 17; //12+5最小包长度
					int STRING_SIZE = 0;
					byte[] stringBytes = null;
					if(request.value != null){ 
						JSONNode jsonNode = SamePropertyObjectUtil.CopyObjToJson(request.value);
						string outStr = jsonNode.ToString();
						stringBytes = System.Text.Encoding.UTF8.GetBytes(outStr);
						STRING_SIZE = stringBytes.Length;
						len += STRING_SIZE;
					}

					SocketStream bodyStream = new SocketStream(); 
					bodyStream.InitStream(len);
					bodyStream.WriteInt(request.sn);
					bodyStream.WriteInt(request.dest);
					bodyStream.WriteInt(request.cmd);
					bodyStream.WriteByte(0);
					bodyStream.WriteInt(STRING_SIZE);
					if(stringBytes != null){
						bodyStream.CopyIn(stringBytes, bodyStream.position, 0);
					}
					//加入校验码
					int checkCode = HashAlgorithms.fnvHash(bodyStream.srcBuf);
					//建立流对象
					int sendLen = 12 + len;
					SocketStream packageStream = new SocketStream();
					packageStream.InitStream(sendLen);
					packageStream.WriteInt(PACKAGE_HEAD);
					// The length field, sendLen - 8, counts checkCode plus body, which
					// ParseResponse reads as the body length. With no value: len 17, sendLen 29,
					// length field 21.
					packageStream.WriteInt(sendLen - 8);
					packageStream.WriteInt(checkCode);
					packageStream.CopyIn(bodyStream.srcBuf, packageStream.position, 0);

					// Each send gets its own number from GetSocketSendSN, separate from the
					// request sn.
					SocketSendState state = new SocketSendState(request, GetSocketSendSN());
					state.bytes = packageStream;
					try{ 
						_socketThread.SendToSocketByMainThread(state);
					}catch(Exception e ){
						LogManager.instance.Log("Socket  _socketThread 执行发送出现异常: " + e.Message + e.StackTrace, "WARNING");
					}

				} catch (Exception e) {
					LogManager.instance.Log("Socket 发送消息错误: " + e.Message + e.StackTrace, "WARNING");
				}

			}
		}

		/// <summary>
		///  socket 消息发送时出现错误时 给予一个错误id来通知外界
		/// </summary>
		/// <param name="errorId">Error identifier.</param>
		public void SocketSendError(int errorId){
			SocketEvent evt = new SocketEvent("SEND_ERROR");
			evt.errorCodeId = errorId;
			// This calls the handler directly, not through the queue, so the caller's thread runs
			// it, and only when one is set.
			if(socketEventHandler != null){
				socketEventHandler(evt);
			}
		}

		/// <summary>
		/// On failure it disconnects, keeping the queued responses and, when a handler is set,
		/// queuing DISCONNECT with -1003.
		/// </summary>
		private void OnSend(IAsyncResult ar)
		{
			try
			{
				SocketSendState state = (SocketSendState)ar.AsyncState;				

				_socket.Client.EndSend(ar);
			}catch (Exception e)
			{
				LogManager.instance.Log("Socket发送成功返回信息错误: " + e.Message + e.StackTrace, "WARNING");
				Disconnect(true, false, -1003);
			}
		}
	
		public void OnDisconnect (bool isDispathEvent, bool isClearBufResponses, int errorId) {
			bool isErrorSocketEvent = false;
			// The queue is drained keeping only the first ProtocolEvent and the first
			// disconnect-type SocketEvent, stopping once both are found, and the rest is cleared.
			// Those two are queued again, protocol event first, only when isDispathEvent is set.
			if(isClearBufResponses){
				object onDisEvent = null;
				object proEvt = null;
				object evt = null;
				while(_responses.Count > 0){
					try{
						evt = _responses.Dequeue();
						if(evt is ProtocolEvent){
							if(proEvt == null){
								proEvt = evt;
							}
						}else if(evt is SocketEvent){
							bool isErrorValue = (evt as SocketEvent).IsDisconnect();
							if(isErrorValue){
								if(onDisEvent == null){
									onDisEvent = evt;
								}
							}
						}
						if(proEvt != null && onDisEvent != null){
							break;
						}
					}catch(Exception){
						
					}
				} 
				_responses.Clear();
				if(proEvt != null && isDispathEvent){
					_responses.Enqueue(proEvt);
				}
				// A kept disconnect event stands in for the new DISCONNECT below, so only one is
				// queued.
				if(onDisEvent != null && isDispathEvent){
					isErrorSocketEvent = true;
					_responses.Enqueue(onDisEvent);
				}
			}
			
			if(_connected){
				LogManager.instance.Log("Socket连接断开 errorId:" + errorId, "NORMAL"); 
			}
			_connected = false;
			// The next request after reconnecting gets sn 1, and all client data still waiting for
			// responses is dropped.
			_messageSn = 0;
			_clientDataTable = Hashtable.Synchronized(new Hashtable());
			try{
				if(isDispathEvent){
					if(socketEventHandler != null){
						if(!isErrorSocketEvent){
							SocketEvent evt = new SocketEvent("DISCONNECT");
							evt.errorCodeId = errorId;
							_responses.Enqueue(evt);
						}
					}
				} 
				if(_socketThread != null){
					_socketThread.Destroy();
					_socketThread = null;
				}
			}catch(Exception){
			
			}finally{ 
				// In finally so the socket is closed and nulled even if Destroy throws; the null
				// makes the next Connect build a new TcpClient and buffers.
				if(_socket != null){
					_socket.Close();
					_socket = null;
				}
			}
		}

		///<summary>
		/// 主动断开连接
		///</summary>
		public void Disconnect(bool isDispathEvent = false, bool isClearBufResponses = true, int errorId = 0)
		{
			//关闭(主动断开)
			OnDisconnect (isDispathEvent, isClearBufResponses, errorId);
		}

		/*
		 * 得到发送消息的唯一标记
		 */
		private int GetMessageSN()
		{ 
			// Values run from 1 to int.MaxValue - 1 and wrap back to 1, never reaching 0 or
			// overflowing; OnDisconnect resets the counter so the next value is 1.
			_messageSn ++;
			//到达int上限后循环
			if (_messageSn == int.MaxValue) {
				_messageSn = 1;
			}
			return _messageSn;
		}

		//得到发送数据的唯一标记 与服务器Request的唯一标记无关
		private int GetSocketSendSN ()
		{
			// Same wrap as GetMessageSN, but this counter is not reset on disconnect.
			_sendMessgeSnId ++;
			if (_sendMessgeSnId == int.MaxValue) {
				_sendMessgeSnId = 1;
			}
			return _sendMessgeSnId;
		}
	}   
}
