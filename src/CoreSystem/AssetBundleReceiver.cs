/*
 * Describes one asset-bundle request and lets a coroutine wait on it: `keepWaiting` stays true
 * until SetDone is called. The request names a bundle, a file inside it and an optional sub-asset.
 * The single-string constructor parses these from "bundle@file:sub". The loader fills in success
 * and message while the request is pending.
 */
using System.IO;
using UnityEngine;
namespace CoreSystem
{
    ///<summary>
    ///Assetのロードを受け取るExtends
    ///</summary>
    public class AssetBundleReceiver : CustomYieldInstruction
    {
        public bool isDone { get; private set; }
        public bool isSuccess { get; private set; }
        public string bundle { get; private set; }
        public string file { get; private set; }
        public string sub { get; private set; }

        public string message { get; set; }
        public override bool keepWaiting => !isDone;

        public AssetBundleReceiver()
        {
            Set(string.Empty, string.Empty, string.Empty);
        }
        public AssetBundleReceiver(string bu, string fn, string sb)
        {
            Set(bu, fn, sb);
        }
        /// <summary>
        /// Example: "Chara@img/face01.png:smile" gives bundle "chara", file "face01" and sub
        /// "smile". "img:smile" uses "img" as both bundle and file. A plain "face.png" gives bundle
        /// "face.png" but file "face". Split parts after the second one are dropped.
        /// </summary>
        public AssetBundleReceiver(string fn)
        {
            string bu = string.Empty, nf = string.Empty, sb = string.Empty;
            if (fn.Contains("@"))
            {
                var bpp = fn.Split('@');
                bu = bpp[0];
                if (bpp[1].Contains(":"))
                {
                    var fpp = bpp[1].Split(':');
                    nf = fpp[0];
                    sb = fpp[1];
                }
                else
                {
                    nf = bpp[1];
                }
            }
            else if (fn.Contains(":"))
            {
                var fpp = fn.Split(':');
                bu = fpp[0];
                nf = fpp[0];
                sb = fpp[1];
            }
            else
            {
                bu = nf = fn;
            }
            nf = Path.GetFileNameWithoutExtension(nf);
            Set(bu, nf, sb);
        }
        /// <summary>
        /// The bundle is taken as given. Only the file string is split at ':' and stripped of
        /// folder and extension.
        /// </summary>
        public AssetBundleReceiver(string bu, string fn)
        {
            string nf = string.Empty, sb = string.Empty;

            if (fn.Contains(":"))
            {
                var fpp = fn.Split(':');
                nf = fpp[0];
                sb = fpp[1];
            }
            else
            {
                nf = fn;
            }
            nf = Path.GetFileNameWithoutExtension(nf);
            Set(bu, nf, sb);
        }

        /// <summary>
        /// Clears the done and success flags and the message, so calling Set on a used receiver
        /// starts a fresh wait.
        /// </summary>
        public void Set(string bu, string fn, string sb)
        {
            isDone = false;
            isSuccess = false;
            // The bundle is lowercased to match the keys in AssetLoad's cache. File and sub keep
            // their case because they are matched against asset names.
            bundle = bu.ToLower();
            file = fn;
            sub = sb;
            message = string.Empty;
        }

        public void SetDone()
        {
            isDone = true;
        }

        public void SetSuccess(bool b)
        {
            isSuccess = b;
        }

    }
}
