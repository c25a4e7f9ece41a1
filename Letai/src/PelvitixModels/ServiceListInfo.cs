/*
 * Holds the available and currently ordered services from an API response. Sort appends copies of
 * toggled type "2" services with no order id, then orders the whole list by Service's default
 * comparison.
 */
using Letai.Api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Letai.PelvitixModels
{
    public class ServiceListInfo : ApiResponse
    {
        [JsonProperty("services")]
        public List<Service> ServiceCollection { get; set; }
        [JsonProperty("order")]
        public List<Service> CurrentServiceCollection { get; set; }


        /// <summary>
        /// Copies are added before sorting so they are ordered with the rest. For example, three
        /// services with one toggled type "2" service give four sorted entries.
        /// </summary>
        public void Sort()
        {
            AddAntivirusService();
            ServiceCollection.Sort();
        }

        private void AddAntivirusService()
        {
            // ToList finishes the query before AddRange runs, since changing a List while
            // enumerating it throws.
            var antivirusList = ServiceCollection.Where(service => service.Type == "2" && service.IsToggled).Select(service => new Service
                                                                        {
                                                                            Id = service.Id,
                                                                            Name = service.Name,
                                                                            Price = service.Price,
                                                                            Type = service.Type,
                                                                            OrderId = null
                                                                        }).ToList();

            ServiceCollection.AddRange(antivirusList);
        }
    }
}
