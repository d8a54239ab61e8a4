/*
 * Holds the state of one transfer between a source and a destination, each with its own profile
 * and bucket, and reports changes to bound views through PropertyChanged. Most observable setters
 * store the value and notify only when it differs, so repeated progress updates with the same
 * number raise nothing. TotalSize, Status, TransferredSize, FilesProcessed and TotalFiles also
 * raise a shared extra name, and these are exactly the fields ProgressPercentage reads, so a bound
 * progress value refreshes when any of them moves. PauseGate and CancellationSource are only
 * exposed here; nothing in this class waits on or cancels them.
 */
using System;
using System.ComponentModel;
using System.Threading;
using App.Core;
using App.Resources;
using S3Toolbox.Models;

namespace App.Transfers;

public class TransferJob : INotifyPropertyChanged
{
    private TransferStatus _status;
    private long _transferredSize;
    private double? _speedBytesPerSecond;
    private TimeSpan? _estimatedTimeRemaining;
    private string _errorMessage;
    private int _retryCount;
    private DateTime? _completedAt;
    private bool _isIndeterminate;
    private long _totalSize;
    private int _filesProcessed;
    private int _totalFiles;
    private string _fileName;
    private string _currentFile;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Starts with one free slot and a maximum of one, so a single holder can take it and a second
    /// Wait or WaitAsync blocks until Release.
    /// </summary>
    internal SemaphoreSlim PauseGate { get; } = new(1, 1);

    /// <summary>
    /// Settable and null until assigned; this class never creates, cancels or disposes one.
    /// </summary>
    internal CancellationTokenSource CancellationSource { get; set; }

    /// <summary>
    /// A null name, the default, is the usual INotifyPropertyChanged signal that every property may
    /// have changed.
    /// </summary>
    protected void OnPropertyChanged(string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public string Id { get; set; }

    public string SourcePath { get; set; }

    public string SourceBucket { get; set; }

    public ConnectionProfile SourceCredentials { get; set; }

    public string DestinationPath { get; set; }

    public string DestinationBucket { get; set; }

    public ConnectionProfile DestinationCredentials { get; set; }

    public string FileName
    {
        get => _fileName;
        set
        {
            if (_fileName != value)
            {
                _fileName = value;
                OnPropertyChanged(StringTable.GetString171());
            }
        }
    }

    public long TotalSize
    {
        get => _totalSize;
        set
        {
            if (_totalSize != value)
            {
                _totalSize = value;
                OnPropertyChanged(StringTable.GetString172());
                // A new total changes ProgressPercentage whenever no file count is set, so that
                // name is raised too.
                OnPropertyChanged(StringTable.GetString173());
            }
        }
    }

    public bool IsDirectory { get; set; }

    public TransferType TransferType { get; set; }

    /// <summary>
    /// Untyped slot; nothing in this class reads it.
    /// </summary>
    public object Tag { get; set; }

    public DateTime? StartedAt { get; set; }

    public DateTime? PausedAt { get; set; }

    public TimeSpan PausedDuration { get; set; }

    public TransferStatus Status
    {
        get => _status;
        set
        {
            if (_status != value)
            {
                _status = value;
                // With no totals set, Status alone decides progress, switching between 0 and 100
                // on completion.
                OnPropertyChanged(StringTable.GetString174());
                OnPropertyChanged(StringTable.GetString175());
                OnPropertyChanged(StringTable.GetString173());
            }
        }
    }

    /// <summary>
    /// Has no setter; it changes only when Status changes.
    /// </summary>
    public bool IsCompleted => _status == TransferStatus.Completed;

    public long TransferredSize
    {
        get => _transferredSize;
        set
        {
            if (_transferredSize != value)
            {
                _transferredSize = value;
                OnPropertyChanged(StringTable.GetString176());
                OnPropertyChanged(StringTable.GetString173());
            }
        }
    }

    public bool IsIndeterminate
    {
        get => _isIndeterminate;
        set
        {
            if (_isIndeterminate != value)
            {
                _isIndeterminate = value;
                OnPropertyChanged(StringTable.GetString177());
            }
        }
    }

    public double? SpeedBytesPerSecond
    {
        get => _speedBytesPerSecond;
        set
        {
            if (_speedBytesPerSecond != value)
            {
                _speedBytesPerSecond = value;
                OnPropertyChanged(StringTable.GetString178());
            }
        }
    }

    public TimeSpan? EstimatedTimeRemaining
    {
        get => _estimatedTimeRemaining;
        set
        {
            if (_estimatedTimeRemaining != value)
            {
                _estimatedTimeRemaining = value;
                OnPropertyChanged(StringTable.GetString179());
            }
        }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set
        {
            if (_errorMessage != value)
            {
                _errorMessage = value;
                OnPropertyChanged(StringTable.GetString180());
            }
        }
    }

    /// <summary>
    /// Plain auto property: assigning it raises no PropertyChanged, unlike ErrorMessage.
    /// </summary>
    public string ErrorDetails { get; set; }

    public int RetryCount
    {
        get => _retryCount;
        set
        {
            if (_retryCount != value)
            {
                _retryCount = value;
                OnPropertyChanged(StringTable.GetString181());
            }
        }
    }

    public DateTime? CompletedAt
    {
        get => _completedAt;
        set
        {
            if (_completedAt != value)
            {
                _completedAt = value;
                OnPropertyChanged(StringTable.GetString182());
            }
        }
    }

    public int FilesProcessed
    {
        get => _filesProcessed;
        set
        {
            if (_filesProcessed != value)
            {
                _filesProcessed = value;
                OnPropertyChanged(StringTable.GetString183());
                OnPropertyChanged(StringTable.GetString173());
            }
        }
    }

    public int TotalFiles
    {
        get => _totalFiles;
        set
        {
            if (_totalFiles != value)
            {
                _totalFiles = value;
                OnPropertyChanged(StringTable.GetString184());
                OnPropertyChanged(StringTable.GetString173());
            }
        }
    }

    public string CurrentFile
    {
        get => _currentFile;
        set
        {
            if (_currentFile != value)
            {
                _currentFile = value;
                OnPropertyChanged(StringTable.GetString185());
            }
        }
    }

    /// <summary>
    /// File counts take priority over byte counts, so a job with a file total reports finished
    /// files rather than bytes.
    /// </summary>
    public int ProgressPercentage
    {
        get
        {
            if (_totalFiles > 0)
                return (int)(_filesProcessed * 100L / _totalFiles);
            if (_totalSize > 0)
                return (int)(_transferredSize * 100L / _totalSize);
            // With neither total known there is nothing to divide by, so only completion is
            // reported, as 100.
            return _status == TransferStatus.Completed ? 100 : 0;
        }
    }
}
