using Cyvanix.AppSteroid.Models;
using System;
using System.Collections.Generic;

namespace Cyvanix.AppSteroid
{
    /// <summary>
    /// CustomMessage manager.
    /// </summary>
    public class FASCustomMessage
    {
        /// <summary>
        /// The default page number for receive custom message list.
        /// </summary>
        public static readonly uint DefaultPageNumber = 1;

        /// <summary>
        /// Get custom message list.
        /// </summary>
        /// <param name="callback"></param>
        public static void GetCustomMessageList(Action<IList<CustomMessage>, ListMeta, Error> callback)
        {
            // Always asks for the first page, with DateTime.MinValue as the time argument.
            FAS.Instance.Client.CustomMessageService.GetCustomMessageList(DefaultPageNumber, DateTime.MinValue, callback);
        }
    }
}
