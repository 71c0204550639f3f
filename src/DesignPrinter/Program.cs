/*
 * Parses the command-line arguments into FROptionArgs, passes them to FReportMng to print, and
 * returns exit code 0 on success, 1 when an ArgumentException or derived exception escapes, and 2
 * for any other exception.
 */
using System;
using FRDesignCore;

namespace DesignPrinter
{
    class Program
    {
        private const int EXE_RETURN_SUCCESS = 0;
        private const int EXE_RETURN_ERROR_PARAMETER = 1;
        private const int EXE_RETURN_ERROR_UNEXPECT = 2;

        static int Main(string[] args)
        {
            FROptionArgs arg = null;

            try
            {
                arg = new FROptionArgs(args);
                // The using block disposes the manager even when Print throws, before either catch
                // runs.
                using (var fm = new FReportMng(arg))
                {
                    fm.Print();
                }
            }
            catch (ArgumentException argEx)
            {
                Console.WriteLine(argEx.Message);
                return EXE_RETURN_ERROR_PARAMETER;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Only one level of inner exception is written.
                if (ex.InnerException != null)
                {
                    Console.WriteLine(ex.InnerException.Message);
                }
                return EXE_RETURN_ERROR_UNEXPECT;
            }

            return EXE_RETURN_SUCCESS;
        }
    }
}
