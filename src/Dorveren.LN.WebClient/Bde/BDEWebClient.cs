using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// BDEWebClient class provides a WebClient wrapper around the ERP LN BDE Web service. 
  /// The class provides easy access to execute BDE CRUD methods.
  /// </summary>
  public class BDEWebClient
  {
    /// <summary>
    ///   Interface to implement to provide the HttpClient override 
    ///   to communicate with LN web service
    /// </summary>
    private IBDEProvider m_webClient;

    private static XmlSerializerNamespaces s_emptyNamespace;

    /// <summary>
    /// Enable or Disable sending of audit fields. <c>True</c> - Enable <c>False</c> - Disable. 
    /// Default is <c>False</c>. Set this value appropriately or ERP-LN may throw an Error 81 (session time exceeded).
    /// </summary>
    public bool LocalTime { get; set; }

    /// <summary>
    /// To specify the mobile identifier
    /// </summary>
    public string MobileId { get; set; }

    static BDEWebClient()
    {
      s_emptyNamespace = new XmlSerializerNamespaces();
      // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi and
      // xsd declarations to the ControlArea and business object elements.
      s_emptyNamespace.Add("", ""); //Suppress Namespace attributes on the root object.
    }

    /// <summary>
    /// Construct the instance with the IBDEProvider that 
    /// provides access to the HttpClient. Always defaults
    /// LocalTime to false;
    /// </summary>
    /// <param name="webClient">
    /// Implementation of IBDEProvider</param>
    public BDEWebClient(IBDEProvider webClient)
    {
      m_webClient = webClient;
      LocalTime = false;
    }

    /// <summary>
    /// Show executor. Executes the BDE Show method.
    /// </summary>
    /// <typeparam name="T">
    ///  Business Object/Entity type. 
    ///  It must be a data contract (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteShowAsync<T>(BDERequestData<T> bdeData)
    {
      return await ExecuteMethodAsync<T>(bdeData, "Show");
    }

    /// <summary>
    /// Create executor. Executes the BDE Create method.
    /// </summary>
    /// <typeparam name="T">
    ///  Business Object/Entity type. It must be a data contract 
    ///  (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteCreateAsync<T>(BDERequestData<T> bdeData)
    {
      return await ExecuteMethodAsync<T>(bdeData, "Create");
    }

    /// <summary>
    /// Change executor. Executes the BDE Change method. 
    /// </summary>
    /// <typeparam name="T">
    /// Business Object/Entity type. It must be a data contract (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteChangeAsync<T>(BDERequestData<T> bdeData)
    {
      return await ExecuteMethodAsync<T>(bdeData, "Change");
    }

    /// <summary>
    /// Delete executor. Executes the BDE Delete method. 
    /// </summary>
    /// <typeparam name="T">
    /// Business Object/Entity type. It must be a data contract (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteDeleteAsync<T>(BDERequestData<T> bdeData)
    {
      return await ExecuteMethodAsync<T>(bdeData, "Delete");
    }

    /// <summary>
    /// ExecuteMethod executor. Executes the BDE Show / Create / Change / Delete 
    /// method. 
    /// </summary>
    /// <typeparam name="T">
    /// Business Object/Entity type. It must be a data contract (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <param name="bdemethod"> A string indicating the bdemethod </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteMethodAsync<T>(BDERequestData<T> bdeData, string bdemethod)
    {
      ControlArea controlArea = CreateControlArea<T>(bdeData);

      BDEResponseData<T> responseMessage = new BDEResponseData<T>();
      DataAreaReceived dataAreaCallback = null;
      // When the caller discards the reply data, no callback is passed and any DataArea in the
      // reply is skipped unread.
      if (!bdeData.DiscardResponseData)
      {
        dataAreaCallback = (reader) =>
        {
          // Show, Create, Change and Delete replies also come back as a list, so a single record
          // ends up as the first element of DataArea.
          responseMessage.DataArea = DeserializeDataArea<T>(reader, typeof(T));
        };
      }

      BDEResponse result = await ExecuteMethodAsync(bdeData.BdeName, bdemethod, controlArea, bdeData.BdeModel, bdeData.DataArea, dataAreaCallback);

      if (!result.IsSuccess)
        responseMessage.ErrorResult = result.ErrorResult;
      responseMessage.InformationArea = result.InformationArea;

      return responseMessage;
    }

    /// <summary>
    /// List executor. Executes the BDE List method and collects all pages of the result.
    /// </summary>
    /// <typeparam name="T">
    /// Business Object/Entity type. It must be a data contract (class declared with [DataContract] and [DataMember] attributes).
    /// </typeparam>
    /// <param name="bdeData"> BDERequestData </param>
    /// <returns> BDEResponseData </returns>
    public async Task<BDEResponseData<T>> ExecuteListAsync<T>(BDERequestData<T> bdeData)
    {
      BDEResponseData<T> responseMessage = new BDEResponseData<T>();
      // Called once per page, so each page's records are appended to the list built from earlier
      // pages; the DataArea stays null if no page carried a non-empty DataArea.
      DataAreaReceived dataAreaCallback = (reader) =>
      {
        List<T> listData = DeserializeDataArea<T>(reader, typeof(T));
        if (responseMessage.DataArea == null)
          responseMessage.DataArea = listData;
        else
          responseMessage.DataArea.AddRange(listData);
      };

      BDEResponse result = await ExecuteRawListAsync<T>(bdeData, dataAreaCallback);

      if (!result.IsSuccess)
        responseMessage.ErrorResult = result.ErrorResult;
      responseMessage.InformationArea = result.InformationArea;

      return responseMessage;
    }

    /// <summary>
    /// Execute raw List Async method
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="bdeData"></param>
    /// <param name="dataAreaCallback"></param>
    /// <returns></returns>
    public async Task<BDEResponse> ExecuteRawListAsync<T>(BDERequestData<T> bdeData, DataAreaReceived dataAreaCallback)
    {
      ControlArea controlArea = CreateControlArea<T>(bdeData);
      controlArea.MaxNumberOfObjects = bdeData.MaxNumberOfObjects;
      // A fetch size of 0 means unset and falls back to 250 objects per page; any other value,
      // including a negative one, is sent as given.
      controlArea.IteratorFetchSize = bdeData.IteratorFetchSize == 0 ? 250 : bdeData.IteratorFetchSize;

      BDEResponse returnResult = await ExecuteMethodAsync(bdeData.BdeName, "List", controlArea,
                                                          bdeData.BdeModel, bdeData.DataArea, dataAreaCallback);

      controlArea.Filter = null;
      // The first List call carries the filter and the request's model or raw data area; follow-up
      // calls pass only the control area with the returned IteratorId, so the filter is cleared
      // before looping. Paging stops on the first failure, on a reply without a ControlArea, or
      // when the server returns IteratorId 0, and the last reply is what the caller sees.
      while (returnResult.IsSuccess && returnResult.ControlArea != null && returnResult.ControlArea.IteratorId != 0)
      {
        controlArea.IteratorId = returnResult.ControlArea.IteratorId;
        returnResult = await ExecuteMethodAsync<object>(bdeData.BdeName, "List", controlArea, null, null, dataAreaCallback);
      }

      return returnResult;
    }

    /// <summary>
    /// Execute Async method to execute a call against web service
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="bdename"></param>
    /// <param name="bdemethod"></param>
    /// <param name="controlArea"></param>
    /// <param name="inputDataArea"></param>
    /// <param name="rawDataArea"></param>
    /// <param name="dataAreaCallback"></param>
    /// <returns></returns>
    private async Task<BDEResponse> ExecuteMethodAsync<T>(string bdename, string bdemethod, ControlArea controlArea,
      T inputDataArea, string rawDataArea, DataAreaReceived dataAreaCallback)
    {
      BDEResponse bdeResponse = null;
      using (MemoryStream requestMemStream = new MemoryStream())
      {
        SerializeRequest(requestMemStream, bdemethod, controlArea, inputDataArea, rawDataArea);
        requestMemStream.Position = 0;
        // The stream is rewound first so the provider sends the request from its start; the
        // provider must finish reading it before the using block disposes it.
        bdeResponse = await m_webClient.ExecuteBDEAsync(bdename, bdemethod, requestMemStream);
      }

      // A null reply from the provider is returned as is, so callers dereferencing the result need
      // the provider to never return null.
      if (bdeResponse != null)
      {
        if (bdeResponse.IsSuccess)
          DeserializeSuccessResponse(bdeResponse, dataAreaCallback);
        else
          DeserializeFailureResponse(bdeResponse);
      }

      return bdeResponse;
    }

    private void SerializeRequest<T>(Stream requestStream, string method, ControlArea controlArea, T businessObject, string rawDataArea)
    {
      using (XmlWriter xmlBuilder = XmlWriter.Create(requestStream))
      {
        xmlBuilder.WriteStartDocument();
        // The root element name is the method name plus "Request", e.g. "List" gives ListRequest.
        xmlBuilder.WriteStartElement(method + "Request");
        if (controlArea != null)
        {
          XmlSerializer controlAreaSer = new XmlSerializer(typeof(ControlArea), "");
          controlAreaSer.Serialize(xmlBuilder, controlArea, s_emptyNamespace);
        }

        // A raw data area string is written verbatim and takes priority over the typed business
        // object, which is then ignored.
        if (rawDataArea != null)
        {
          xmlBuilder.WriteRaw(rawDataArea);
        }
        else if (businessObject != null)
        {
          xmlBuilder.WriteStartElement("DataArea");
          XmlSerializer dataAreaSer = new XmlSerializer(typeof(T), "");
          dataAreaSer.Serialize(xmlBuilder, businessObject, s_emptyNamespace);
          xmlBuilder.WriteEndElement();
        }

        xmlBuilder.WriteEndElement();
        xmlBuilder.WriteEndDocument();
      }
    }

    #region Response Deserialization

    /// <summary>
    /// Deserialize the Success Response 
    /// </summary>
    /// <param name="result"></param>
    /// <param name="dataAreaCallback"></param>
    private void DeserializeSuccessResponse(BDEResponse result, DataAreaReceived dataAreaCallback)
    {
      //Deserialize the success execution
      var xmlSettings = new XmlReaderSettings();
      // Fragment conformance lets the reply be parsed without an XML declaration.
      xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
      // The provider may hand back the stream positioned at its end, so it is rewound before
      // parsing; the same holds for the failure reply.
      result.ResponseStream.Position = 0;
      using (XmlReader reader = XmlReader.Create(result.ResponseStream, xmlSettings))
      {
        if (reader.MoveToContent() == XmlNodeType.Element)
        {
          // Steps inside the reply's root element so that the loop sees its ControlArea, DataArea
          // and InformationArea children.
          reader.ReadStartElement();
          while (!reader.EOF)
          {
            // Empty elements are stepped over with Read, so an empty ControlArea, DataArea or
            // InformationArea leaves the matching result field untouched; for an empty ControlArea
            // the List loop then stops paging.
            if (reader.IsStartElement() && !reader.IsEmptyElement)
            {
              // ReadSubtree confines each handler to one child element, and disposing it moves the
              // outer reader past that element so the loop continues at the next sibling.
              using (XmlReader dataReader = reader.ReadSubtree())
              {
                // reader.Name is read after ReadSubtree was created and before dataReader is used,
                // so it still names the child element being handled.
                if (reader.Name == "ControlArea")
                {
                  result.ControlArea = DeserializeControlArea(dataReader);
                }
                else if (reader.Name == "DataArea" && dataAreaCallback != null)
                {
                  dataAreaCallback(dataReader);
                }
                else if (reader.Name == "InformationArea")
                {
                  result.InformationArea = DeserializeInformationArea(dataReader);
                }
              }
            }
            else
            {
              reader.Read();
            }
          }
        }
      }
    }

    /// <summary>
    /// Deserialize the Failure Response 
    /// </summary>
    /// <param name="result"></param>
    private void DeserializeFailureResponse(BDEResponse result)
    {
      //Deserialize the failure execution
      XmlSerializer serializer = new XmlSerializer(typeof(ResultMessage));
      result.ResponseStream.Position = 0;
      result.ErrorResult = serializer.Deserialize(result.ResponseStream) as ResultMessage;
    }

    private ControlArea DeserializeControlArea(XmlReader reader)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(ControlArea));
      ControlArea controlArea = serializer.Deserialize(reader) as ControlArea;

      return controlArea;
    }

    private InformationArea DeserializeInformationArea(XmlReader reader)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(InformationArea));
      InformationArea informationArea = serializer.Deserialize(reader) as InformationArea;

      return informationArea;
    }

    private List<T> DeserializeDataArea<T>(XmlReader reader, Type type)
    {
      List<T> listData = new List<T>();
      XmlSerializer serializer = new XmlSerializer(type);
      // Read before ReadStartElement, which consumes an empty DataArea element without any end tag
      // to wait for.
      bool isEmpty = reader.IsEmptyElement;
      reader.ReadStartElement();
      if (!isEmpty)
      {
        while (!reader.EOF)
        {
          if (reader.IsStartElement())
          {
            // Each child element of DataArea is deserialized on its own subtree as one record of
            // type T; null results are dropped.
            T listEntity = (T)serializer.Deserialize(reader.ReadSubtree());
            if (listEntity != null)
            {
              listData.Add(listEntity);
            }
          }
          else
          {
            reader.Read();
          }
        }
      }
      // Disposing the subtree reader here returns the outer reader to the end of the DataArea
      // element.
      reader.Dispose();
      return listData;
    }

    #endregion // Response Deserialization

    private ControlArea CreateControlArea<T>(BDERequestData<T> bdeData)
    {
      ControlArea controlArea = new ControlArea();
      controlArea.LocalTime = LocalTime;
      if (bdeData.Filter != null)
      {
        controlArea.Filter = new Filter();
        controlArea.Filter.Expression = bdeData.Filter;
      }
      controlArea.SelectionAttributes = bdeData.SelectionAttributes;
      controlArea.ProcessingScope = bdeData.ProcessingScope;
      // MobileId and Locn are sent only as a pair; without a MobileId, or with Locn -1 on the
      // request, Locn is forced to -1.
      if (MobileId != null && bdeData.Locn != -1)
      {
        controlArea.MobileId = MobileId;
        controlArea.Locn = bdeData.Locn;
      }
      else
      {
        controlArea.Locn = -1;
      }

      return controlArea;
    }
  }
}
