/*
 * Maps the GetJsonMessagesResult array of a JSON response onto a Message list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SmartTracker.Models;

namespace SmartTracker
{
    public class JsonResult
    {
        [JsonProperty("GetJsonMessagesResult")]
        public List<Message> Messages { get; set; }
    }
}
