/*
 * Sends JSON requests and delivers their responses in order through a locked queue. SendRequest
 * starts an asynchronous request whose callback builds the W2C_ response class that matches the
 * request id and enqueues it. Update dequeues each packet and reports a non-OK status as a
 * message. Otherwise it parses the packet and hands it to the packet's own handler, or to
 * EventManager under the request id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using LitJson;

namespace LO_ClientNetwork
{
    public class WebManager : SingleTon<WebManager>
    {
        public string gateServerURL = string.Format("{0}:{1}", WebConfig.GATESERVERLIST_IP, WebConfig.GATESERVERLIST_PORT);

        private readonly Queue<KeyValuePair<uint, WebResponseState>> _received = new Queue<KeyValuePair<uint, WebResponseState>>();
        private uint _handlingID;

        public void SetURL(string url, string port)
        {
            gateServerURL = string.Format("{0}:{1}", url, port);
        }

        public void SendRequest(uint id, string url, object json)
        {
            // C2W_LOGIN becomes W2C_LOGIN, which Type.GetType then resolves inside
            // LO_ClientNetwork; C2W_PC2S_LIST is the one exception.
            string name = ((C2W)id).ToString().Replace("C2W_", "W2C_");
            if (id == (uint)C2W.C2W_PC2S_LIST)
            {
                name = "W2C_PCLIST";
            }
            Type type = Type.GetType("LO_ClientNetwork." + name);

            WebRequestState state = new WebRequestState();
            WebAsyncClient client = new WebAsyncClient(state, args =>
            {
                // When no matching class exists, the response is dropped and nothing is queued.
                if (type == null)
                {
                    return;
                }
                WebResponseState packet = (WebResponseState)Activator.CreateInstance(type);
                packet.statusCode = args.statusCode;
                packet.response = state;
                lock (_received)
                {
                    _received.Enqueue(new KeyValuePair<uint, WebResponseState>(id, packet));
                }
            });
            client.DoRequest(url, new NameValueCollection(), Encoding.UTF8.GetBytes(JsonMapper.ToJson(json)));
        }

        private void Update()
        {
            while (true)
            {
                KeyValuePair<uint, WebResponseState> received;
                // The lock is held only for the dequeue, so handlers run outside it.
                lock (_received)
                {
                    if (_received.Count == 0)
                    {
                        return;
                    }
                    received = _received.Dequeue();
                }

                WebResponseState packet = received.Value;
                // Any status other than 200, NO_RESPONSE included, shows localized message 39
                // filled in with the status number and skips parsing.
                if (packet.statusCode != WebStatusCode.OK)
                {
                    SceneBase.Instance.ShowWaitMessage(false);
                    SceneBase.Instance.ShowMessage(string.Format(Localization.Get("39"), (int)packet.statusCode), string.Empty, GlobalDefines.MessageType.OK);
                    continue;
                }
                int errcode = 0;
                packet.Read(packet.response, ref errcode);

                // Set before dispatch so that HandlePakcet, whether called here or from a handler,
                // fires the event with this packet's request id.
                _handlingID = received.Key;
                IWebPacketHandler handler = packet as IWebPacketHandler;
                if (handler != null)
                {
                    handler.Handle(this);
                }
                else
                {
                    HandlePakcet(packet);
                }
            }
        }

        public void HandlePakcet(WebResponseState packet)
        {
            EventManager.TriggerWebEvent(_handlingID, 0, packet);
        }
    }

}
