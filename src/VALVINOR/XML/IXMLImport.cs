using UnityEngine;

namespace VALVINOR.XML
{
    /// <summary>
    /// Import and Export report success through their return value; GetXml gives the source asset.
    /// </summary>
    public interface IXMLImport
    {
        /// <summary>
        /// Import this instance.
        /// </summary>
        /// <returns>The import.</returns>
        bool Import();

        /// <summary>
        /// Export this instance.
        /// </summary>
        /// <returns>The export.</returns>
        bool Export();

        /// <summary>
        /// Xml取得.
        /// </summary>
        /// <returns>The xml.</returns>
        TextAsset GetXml();
    }
}
