/*
 * Unity component that registers with PluginManager under the name "PluginPurchase" and forwards
 * purchase requests to static methods of a Java class. Each public request method first asks the
 * manager for a request entry holding the callback. It then passes the request and plugin ids as
 * decimal strings, plus any arguments, to a private wrapper that makes one static Java call. Start
 * publishes the component through the static instance, and OnDestroy unregisters it and clears
 * that reference.
 */
using UnityEngine;

public class PluginPurchase : PluginProtocol
{
    /// <summary>
    /// Plain public fields for one product: title, price as display text and as an int, description
    /// and id.
    /// </summary>
    public class ProductResponseDto
    {
        public string title;
        public string priceString;
        public int price;
        public string description;
        public string productId;
    }

    public const string PLUGIN_PURCHASE_PACKAGE_NAME = "jp.co.welbelia.gn.plugin.pluginpurchase.PluginPurchase";
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so instance is null before the first Start and after
    /// destruction. With two components, the last to start wins, and destroying either one clears
    /// it.
    /// </summary>
    private static PluginPurchase s_instance;
    public static PluginPurchase instance
    {
        get { return s_instance; }
    }

    public PluginPurchase()
    {
    }

    private void Start()
    {
        PluginManager pluginManager = PluginManager.instance;
        if(pluginManager != null)
        {
            // Until Start has run, _pluginId is the default 0, and any request made through this
            // component carries that id.
            _pluginId = pluginManager.LoadPlugin("PluginPurchase", LoadPluginResult);
        }
        s_instance = this;
    }

    private void OnDestroy()
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            pluginManager.UnloadPlugin(_pluginId);
        }
        s_instance = null;
    }

    public static PluginPurchase CreatePlugin()
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager == null)
        {
            Debug.Log("PluginManager not found.");
            return null;
        }

        // AddComponent puts the plugin on the manager's own GameObject, so it is destroyed along
        // with that object, and its OnDestroy then unregisters it.
        PluginPurchase plugin = pluginManager.gameObject.AddComponent<PluginPurchase>();
        return plugin;
    }

    public void canMakePayments(System.Action<string> action)
    {
        PluginManager pluginManager = PluginManager.instance;
        
        if(pluginManager != null)
        {
            // Each request gets its own entry from the manager; the callback is held there and is
            // not invoked by this class.
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            PluginPurchase_CanMakePayments(
                info.requestId.ToString(),
                info.pluginId.ToString()
            );
        }
    }

    public void ProductsRequest(string products, System.Action<string> action)
    {
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            PluginPurchase_ProductsRequest(
                info.requestId.ToString(),
                info.pluginId.ToString(),
                products
            );
        }
    }

    public void Payment(string tid, string productId, int quantity, System.Action<string> action)
    {
        Debug.Log("Payment");
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            // tid and productId pass through unchanged after the two ids, and quantity goes to
            // Java as an int.
            PluginPurchase_Payment(
                info.requestId.ToString(),
                info.pluginId.ToString(),
                tid,
                productId,
                quantity
            );
        }
    }


    public void finishTransaction(string transactionId, System.Action<string> action)
    {
        Debug.Log("finishTransaction:" + transactionId);
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            PluginPurchase_Finish(
                info.requestId.ToString(),
                info.pluginId.ToString(),
                transactionId
            );
        }
    }

    public void recoveryTransaction(System.Action<string> action)
    {
        Debug.Log("recoveryTransaction");
        PluginManager pluginManager = PluginManager.instance;

        if(pluginManager != null)
        {
            PluginManager.RequestInfo info = pluginManager.CreateRequest(_pluginId, action);

            PluginPurchase_Recovery(
                info.requestId.ToString(),
                info.pluginId.ToString()
            );
        }
    }

    private void LoadPluginResult(string message)
    {
        Debug.Log("LoadPluginResult:" + message);
    }

    //
    // native
    //

    private static void PluginPurchase_CanMakePayments(string requestId, string pluginId)
    {
        // Each wrapper builds a fresh AndroidJavaClass for the same Java class name and calls one
        // static void method; no value comes back to C# from these calls.
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_PURCHASE_PACKAGE_NAME);

        if(javaClass != null)
        {
            javaClass.CallStatic(
                "canMakePayments",
                requestId,
                pluginId
            );
        }
    }

    private static void PluginPurchase_ProductsRequest(string requestId, string pluginId, string products)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_PURCHASE_PACKAGE_NAME);

        if(javaClass != null)
        {
            // Unlike the other wrappers, products comes before requestId and pluginId here, and
            // this order must match the Java method's parameters.
            javaClass.CallStatic(
                "productsRequest",
                products,
                requestId,
                pluginId
            );
        }
    }

    private static void PluginPurchase_Payment(string requestId, string pluginId, string tid, string productId, int quantity)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_PURCHASE_PACKAGE_NAME);

        if(javaClass != null)
        {
            // Arguments are matched to the Java method by position: requestId, pluginId, tid,
            // productId, then quantity.
            javaClass.CallStatic(
                "payment",
                requestId,
                pluginId,
                tid,
                productId,
                quantity
            );
        }
    }

    private static void PluginPurchase_Finish(string requestId, string pluginId, string transactionId)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_PURCHASE_PACKAGE_NAME);

        if(javaClass != null)
        {
            javaClass.CallStatic(
                "finish",
                requestId,
                pluginId,
                transactionId
            );
        }
    }

    private static void PluginPurchase_Recovery(string requestId, string pluginId)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(PLUGIN_PURCHASE_PACKAGE_NAME);

        if(javaClass != null)
        {
            // Same two-id form as canMakePayments, with no further arguments.
            javaClass.CallStatic(
                "recovery",
                requestId,
                pluginId
            );
        }
    }


}
