/*
 * Response types for web-server replies about coupons, PC and item lock states, events, consumable
 * removal, terms acceptance and shop purchases. Each type derives from WebResponseState and
 * follows the same pattern. Read parses the reply's JSON text with LitJson into a typed result
 * object, then copies that object's ErrorCode into the caller's ref error code. Handle passes the
 * instance back to WebManager.HandlePakcet. The result field holds server data only after a
 * successful Read; until then it is the empty instance created by its field initializer.
 */
using System;
using LitJson;

namespace LO_ClientNetwork
{
    /// <summary>
    /// Reply to a coupon-use request, parsed into a UseCouponResult.
    /// </summary>
    public class W2C_USE_COUPON : WebResponseState, IWebPacketHandler
    {
        /// <summary>
        /// Starts as an empty object so code reading it never meets null, even when Read failed to
        /// parse.
        /// </summary>
        public UseCouponResult result = new UseCouponResult();

        /// <summary>
        /// Hands this reply back to the manager, which receives the already parsed result through
        /// this object.
        /// </summary>
        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        /// <summary>
        /// Overwrites result with the parsed reply and sets _errcode from it. If the text is not
        /// valid JSON for the type, the JsonException is swallowed, so result and _errcode keep
        /// their earlier values.
        /// </summary>
        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Tells LitJson to convert JSON integers that it reads as long or uint into ulong
                // fields. Without this, mapping such numbers onto ulong members of the result type
                // can fail. Registration is global and is repeated on every Read.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<UseCouponResult>(response.Text);
                // Runs only when parsing succeeded, so the caller's error code reflects the
                // server's reported code, not a parse failure.
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply to a PC lock state change. It follows the same parse-and-report pattern as the coupon
    /// reply, with a PCLockStateResult.
    /// </summary>
    public class W2C_PCLOCK_CHANGE_STATE : WebResponseState, IWebPacketHandler
    {
        public PCLockStateResult result = new PCLockStateResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<PCLockStateResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply to an item lock state change, parsed into an ItemLockStateResult.
    /// </summary>
    public class W2C_ITEMLOCK_CHANGE_STATE : WebResponseState, IWebPacketHandler
    {
        public ItemLockStateResult result = new ItemLockStateResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ItemLockStateResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply carrying the event list, parsed into an EventListResult.
    /// </summary>
    public class W2C_EVENT_LIST : WebResponseState, IWebPacketHandler
    {
        public EventListResult result = new EventListResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<EventListResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply carrying a single event's details, parsed into an EventInfoResult.
    /// </summary>
    public class W2C_EVENT_INFO : WebResponseState, IWebPacketHandler
    {
        public EventInfoResult result = new EventInfoResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<EventInfoResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply to a consumable item removal, parsed into a RemoveConsumableItemResult.
    /// </summary>
    public class W2C_REMOVE_CONSUMABLE_ITEM : WebResponseState, IWebPacketHandler
    {
        public RemoveConsumableItemResult result = new RemoveConsumableItemResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<RemoveConsumableItemResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply to accepting terms. It uses the generic DefaultResult, whose ErrorCode is the main
    /// content.
    /// </summary>
    public class W2C_ACCEPT_TERMS : WebResponseState, IWebPacketHandler
    {
        public DefaultResult result = new DefaultResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<DefaultResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply with shop purchase information, parsed into a ShopBuyInfoResult.
    /// </summary>
    public class W2C_SHOP_BUY_INFO : WebResponseState, IWebPacketHandler
    {
        public ShopBuyInfoResult result = new ShopBuyInfoResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ShopBuyInfoResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

    /// <summary>
    /// Reply to a store purchase. It shares the ShopBuyResult type for its parsed body.
    /// </summary>
    public class W2C_SHOP_BUY_ONESTORE : WebResponseState, IWebPacketHandler
    {
        public ShopBuyResult result = new ShopBuyResult();

        public void Handle(WebManager webManager)
        {
            webManager.HandlePakcet(this);
        }

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ShopBuyResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }

}
