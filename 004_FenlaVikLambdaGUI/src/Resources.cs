/*
 * Wraps one ResourceManager for the assembly's string table. Any failure, in the static
 * constructor or in a lookup, goes to ErrorUtil.ReportBug instead of being thrown.
 */
using System.Resources;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// Loads strings from the resources file.
	/// </summary>
	class Resources
	{
		static ResourceManager m_res;

        static Resources()
        {
            try
            {
                m_res = new ResourceManager("FenlaVik.Lambda.GUI.Resources", typeof(Resources).Assembly);
            } catch(System.Exception e)
            {
                ErrorUtil.ReportBug(e);
            }
        }

		internal static string GetString(string strName)
		{
            try 
            { 
			    return m_res.GetString(strName); 
            } catch(System.Exception e)
            {
                ErrorUtil.ReportBug(e);
                // This is also reached when construction failed and m_res stayed null, so callers
                // must accept null.
                return null;
            }
        }
	}
}
