/*
 * Declares an empty public class in the DAL namespace with no members.
 */
using System.Net.Http;

namespace DAL
{
    public class Placeholder
    {
    }

   
}
