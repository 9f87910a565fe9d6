/*
 * Drives a window procedure, a message loop, a modal dialog and an enhanced metafile through the W
 * functions, with one shared procedure, Proc, that records every message number it sees in
 * received. NewWindow registers a class around Proc and creates a window. The two loop tests run
 * inside EndsWithin, which puts them on a background thread with a time limit. The metafile test
 * records drawing calls, replays them record by record into a copy, and then compares the copy's
 * record types with the original's.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Vulcan;
using Vulcan.VO;
using Xunit;
using W = VeltaTro.Functions;

public unsafe class Win32Tests
{
    delegate int WndProc(void* hWnd, uint uMsg, uint wParam, int lParam);
    delegate int EnumProc(void* hDC, _WINHANDLETABLE* sHTable, _WINENHMETARECORD* sRecord, int nCount, void* pData);

    /// <summary>
    /// Shared by Proc and the tests. Window creation already adds messages here, so tests clear it
    /// before the step whose messages they compare.
    /// </summary>
    readonly List<uint> received = new List<uint>();
    /// <summary>
    /// Kept in fields rather than locals, so the delegates behind native function pointers are not
    /// collected while the window or dialog can still call them.
    /// </summary>
    WndProc proc, dlgProc;

    int Proc(void* hWnd, uint uMsg, uint wParam, int lParam)
    {
        received.Add(uMsg);
        // A custom message that ends a loop: Proc posts a quit whose exit code is this message's
        // wParam, which the loop test reads back as 7.
        if (uMsg == 0x0401)
            W.PostQuitMessage((int)wParam);
        return W.DefWindowProc(hWnd, uMsg, wParam, lParam);
    }

    void* NewWindow(string cClass)
    {
        proc = Proc;
        var wc = new _winWNDCLASS { lpfnWndProc = (void*)Marshal.GetFunctionPointerForDelegate(proc), lpszClassName = new __Psz(cClass) };
        // Each test passes its own class name, and RegisterClass gives 0 on failure.
        Assert.NotEqual(0, W.RegisterClass(&wc));
        return W.CreateWindowEx(0, new __Psz(cClass), new __Psz("Title"), 0, 10, 20, 300, 200, null, null, null, null);
    }

    [Fact]
    public void WindowProcedureReceivesSentAndPostedMessages()
    {
        void* hWnd = NewWindow("VeltaTroSendPost");
        Assert.True(W.IsWindow(hWnd));
        Assert.Contains(0x0001u, received);                   // WM_CREATE
        received.Clear();
        // The message is sent, not posted, so Proc runs before the call returns, even though this
        // window is not a list view.
        W.ListView_GetItemCount(hWnd);                        // LVM_GETITEMCOUNT, sent
        Assert.Equal(new[] { 0x1004u }, received);
        Assert.True(W.PostMessage(hWnd, 0x0400, 1, 2));
        Assert.Single(received);                              // posted: not yet delivered
        _winMSG sMsg;
        // The last argument 1 removes the message from the queue, and dispatching it then calls
        // Proc.
        Assert.True(W.PeekMessage(&sMsg, hWnd, 0, 0, 1));
        W.DispatchMessage(&sMsg);
        Assert.Equal(new[] { 0x1004u, 0x0400u }, received);
        Assert.True(W.DestroyWindow(hWnd));
        Assert.False(W.IsWindow(hWnd));
    }

    // runs a message loop on its own thread, so that a loop that never ends fails the test instead of hanging it
    static void EndsWithin(Action loop)
    {
        // An exception on the worker thread would not fail the test by itself, so it is caught
        // there and rethrown here after the join.
        Exception error = null;
        var thread = new Thread(() => { try { loop(); } catch (Exception e) { error = e; } }) { IsBackground = true };
        thread.Start();
        Assert.True(thread.Join(10000), "the loop did not end");
        if (error != null)
            throw error;
    }

    [Fact]
    public void MessageLoopEndsOnPostQuitMessage() => EndsWithin(() =>
    {
        void* hWnd = NewWindow("VeltaTroLoop");
        // The handle crosses into the Task.Run lambdas as a number. Waiting on each task leaves
        // both posts queued, in order, before the loop starts.
        long h = (long)hWnd;
        Task.Run(() => W.PostMessage((void*)h, 0x0400, 0, 0)).Wait();
        Task.Run(() => W.PostMessage((void*)h, 0x0401, 7, 0)).Wait();   // its procedure posts WM_QUIT
        received.Clear();
        _winMSG sMsg;
        // GetMessage returns false on the quit message and leaves it in sMsg for the checks below.
        while (W.GetMessage(&sMsg, null, 0, 0))
        {
            W.TranslateMessage(&sMsg);
            W.DispatchMessage(&sMsg);
        }
        Assert.Equal(new[] { 0x0400u, 0x0401u }, received);
        Assert.Equal(0x0012u, sMsg.message);                 // WM_QUIT
        Assert.Equal(7u, sMsg.wParam);
        W.DestroyWindow(hWnd);
    });

    [Fact]
    public void DialogBoxEndsOnEndDialog() => EndsWithin(() =>
    {
        dlgProc = (hDlg, uMsg, wParam, lParam) =>
        {
            // The button gets id 1, passed where a child takes its id, and the posted command with
            // wParam 1 names it. The result is 1 only if both calls succeeded.
            if (uMsg == 0x0110)                               // WM_INITDIALOG: a button made from code
                return W.CreateWindowEx(0, new __Psz("BUTTON"), new __Psz("OK"), 0x50000000, 5, 5, 50, 20, hDlg, (void*)1, null, null) != null && W.PostMessage(hDlg, 0x0111, 1, 0) ? 1 : 0;
            // Only a command whose id matches an existing child ends the dialog, and 42 becomes
            // DialogBoxParam's result.
            if (uMsg == 0x0111 && W.GetDlgItem(hDlg, (int)wParam) != null)   // WM_COMMAND from it
                return W.EndDialog(hDlg, 42) ? 1 : 0;
            return 0;
        };
        Assert.Equal(42, W.DialogBoxParam(null, new __Psz("IDD_TEST"), null, (void*)Marshal.GetFunctionPointerForDelegate(dlgProc), 0));
    });

    [Fact]
    public void MetafileRecordsReadBackAndPlay()
    {
        // With a null reference DC and a null file name, the metafile is recorded in memory.
        void* hDC = W.CreateEnhMetaFile(null, new __Psz((string)null), null, new __Psz((string)null));
        W.SelectObject(hDC, W.CreatePen(0, 1, 0xFF));
        W.Rectangle(hDC, 10, 20, 110, 220);
        W.MoveToEx(hDC, 5, 5, null);
        W.LineTo(hDC, 50, 60);
        W.TextOut(hDC, 1, 2, new __Psz("Total"), 5);
        void* hMF = W.CloseEnhMetaFile(hDC);

        var types = new List<uint>();
        _winRECT box = default;
        // Playback target: each enumerated record is replayed into this second metafile.
        void* hCopy = W.CreateEnhMetaFile(null, new __Psz((string)null), null, new __Psz((string)null));
        EnumProc enumerator = (hPlay, sHTable, sRecord, nCount, pData) =>
        {
            types.Add(sRecord->iType);
            // Record type 43 is read through the rclBox of the _winEMRELLIPSE layout, which must
            // carry the Rectangle call's corners.
            if (sRecord->iType == 43)
                box = ((_winEMRELLIPSE*)sRecord)->rclBox;
            if (sRecord->iType == 84)
                Assert.Equal("Total", new string((char*)((byte*)sRecord + ((_winEMREXTTEXTOUT*)sRecord)->emrtext.offString), 0, 5));
            // Returning 0 would stop the enumeration and make EnumEnhMetaFile return false.
            return W.PlayEnhMetaFileRecord(hPlay, sHTable, sRecord, (uint)nCount) ? 1 : 0;
        };
        Assert.True(W.EnumEnhMetaFile(hCopy, hMF, (void*)Marshal.GetFunctionPointerForDelegate(enumerator), null, null));
        Assert.Equal(new uint[] { 1, 38, 37, 43, 27, 54, 84, 14 }, types);
        Assert.Equal(new[] { 10, 20, 110, 220 }, new[] { box.left, box.top, box.right, box.bottom });

        var played = new List<uint>();
        EnumProc collect = (hPlay, sHTable, sRecord, nCount, pData) => { played.Add(sRecord->iType); return 1; };
        void* hPlayed = W.CloseEnhMetaFile(hCopy);
        // With no target DC, collect only lists types, so the replayed copy must hold the same
        // records in the same order.
        Assert.True(W.EnumEnhMetaFile(null, hPlayed, (void*)Marshal.GetFunctionPointerForDelegate(collect), null, null));
        Assert.Equal(types, played);
        W.DeleteEnhMetaFile(hMF);
        W.DeleteEnhMetaFile(hPlayed);
        // Keeps both delegates reachable until both enumerations, which call them through raw
        // pointers, are done.
        GC.KeepAlive(enumerator);
        GC.KeepAlive(collect);
    }
}
