/*
 * Holds the paging information that list replies carry under meta, filled by ParseMetaDictionary
 * from an already deserialized dictionary.
 */
using Cyvanix.AppSteroid.Util;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cyvanix.AppSteroid.Models {
    public class ListMeta {
        public ListMeta() {
        }

        public uint TotalCount { get; set; }

        uint _totalPages;

        protected uint TotalPages {
            set {
                _totalPages = value;
            }
        }

        public uint CurrentPage { get; protected set; }

        public uint PerPage { get; protected set; }

        public uint? NextPage { get; protected set; }

        public static ListMeta ParseMetaDictionary(IDictionary dict, out Error error) {
            var listMeta = new ListMeta();
            try {

                if(dict.Contains("total_count")){
                    // Numbers must arrive boxed as long: a total_count of 42 as a long becomes
                    // 42u. An int or double would make the unboxing cast throw, and the whole meta
                    // would fail as InvalidJson.
                    listMeta.TotalCount = (uint)((long)dict["total_count"]);
                }

                if (dict.Contains("total_pages")) {
                    listMeta.TotalPages = (uint)((long)dict["total_pages"]);
                }

                if (dict.Contains("current_page")) {
                    listMeta.CurrentPage = (uint)((long)dict["current_page"]);
                }

                if (dict.Contains("per_page")) {
                    listMeta.PerPage = (uint)((long)dict["per_page"]);
                }

                // NextPage ends up null both when next_page is absent and when it is JSON null,
                // while a number such as 3 becomes 3u.
                if (dict.Contains("next_page")) {
                    object value = dict["next_page"];
                    if (value == null) {
                        listMeta.NextPage = null;
                    } else {
                        listMeta.NextPage = (uint)((long)dict["next_page"]);
                    }
                }

                error = null;

            } catch (Exception e) {
                error = new Error(Error.ErrorCode.InvalidJson, e);
                return null;
            }

            return listMeta;
        }
    }
}
