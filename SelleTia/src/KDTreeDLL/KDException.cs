/*
 * Exceptions for a key-size mismatch, a duplicate key and a missing key. Each constructor only
 * writes a fixed line to the console, so the Message of the exception stays the base default.
 */
using System;

namespace KDTreeDLL
{
    public class KeySizeException : System.Exception
    {
        public KeySizeException()
        {
            System.Console.WriteLine("Key size mismatch");
        }
    } // KeySizeException

    public class KeyDuplicateException : Exception
    {
        public KeyDuplicateException()
        {
            System.Console.WriteLine("Key already in tree");
        }
    } // KeyDuplicateException

    public class KeyMissingException : Exception
    {
        public KeyMissingException()
        {
            System.Console.WriteLine("Key not found");
        }
    } // KeyMissingException
}
