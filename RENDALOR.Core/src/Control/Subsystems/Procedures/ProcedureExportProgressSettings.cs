
/*
 * Sizes a BackgroundProgress window before a procedure export and supplies the increments that are
 * reported against it. ResizeWindow resets the progress and sums, for each non-null procedure,
 * EdgeCount + 1 units for vertex rendering plus a quarter of that for variable declaration and
 * another quarter for initialization. It can also add an upload share. The Get...Progress methods
 * split a procedure's declaration or initialization share across its variables. The Report methods
 * add fixed amounts, and do nothing when progress is null.
 */
using RENDALOR.Procedures;
using RENDALOR.Tasks;



namespace RENDALOR.Control.Subsystems.Procedures
{
    public static class ProcedureExportProgressSettings
    {
        private const double VertexRenderedProgress = 1;

        private const double VariableDeclarationWindowFactor = .25;
        private const double VariableInitializationWindowFactor = .25;
        private const double UploadWindowFactor = .05;

        public static void ResizeWindow(BackgroundProgress progress, Procedure[] procedures, bool includeUploadWindow = false)
        {
            if (progress == null)
                return;

            progress.Reset();

            double window = 0;
            // The array itself must be non-null; only its elements may be null, and those are
            // skipped.
            Procedure[] generatableProcedures = procedures;

            for (int i = 0; i < generatableProcedures.Length; i++)
            {
                Procedure procedure = generatableProcedures[i];
                if (procedure == null)
                    continue;

                // Example: EdgeCount 3 adds 4 units here, then 1 each for declaration and
                // initialization, 6 in all.
                window += (procedure.EdgeCount + 1) * VertexRenderedProgress;

                // Heuristic for the two additional windows per procedure.
                window += GetVariableDeclarationWindow(procedure);
                window += GetVariableInitializationWindow(procedure);
            }

            // The upload share is 5% of the whole pre-upload window, so 100 becomes 105.
            if (includeUploadWindow)
                window += window * UploadWindowFactor;

            progress.ResizeWindow(window);
        }

        /// <summary>
        /// Example: EdgeCount 3 with 2 variables gives a window of 1, reported as 0.5 per variable;
        /// numVariables should be positive.
        /// </summary>
        public static double GetVariableDeclarationProgress(Procedure procedure, int numVariables)
            => GetVariableDeclarationWindow(procedure) / numVariables;

        private static double GetVariableDeclarationWindow(Procedure procedure)
            => procedure != null
                ? (procedure.EdgeCount + 1) * VariableDeclarationWindowFactor
                : 0;

        public static double GetVariableInitializationProgress(Procedure procedure, int numVariables)
            => GetVariableInitializationWindow(procedure) / numVariables;

        private static double GetVariableInitializationWindow(Procedure procedure)
            => procedure != null
                ? (procedure.EdgeCount + 1) * VariableInitializationWindowFactor
                : 0;

        public static void ReportVertexRendered(BackgroundProgress progress, int count = 1)
        {
            if (progress != null)
                progress.ReportProgress(VertexRenderedProgress * count);
        }

        public static void ReportUploadComplete(BackgroundProgress progress)
        {
            // The upload share is the window less the pre-upload part, so 105 reports 5.
            if (progress != null)
                progress.ReportProgress(progress.Window * UploadWindowFactor / (1 + UploadWindowFactor));
        }
    }
}
